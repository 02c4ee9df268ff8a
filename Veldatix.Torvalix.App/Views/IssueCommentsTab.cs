/*
 * Subclasses CommentsPage without adding members, so all of its behavior comes from the base
 * class.
 */
namespace Veldatix.Torvalix.App.Views
{
	public class IssueCommentsTab : CommentsPage
	{
		public IssueCommentsTab () {}
	}
}
