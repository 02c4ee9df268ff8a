/*
 * Subclasses IssueDetailsTab with only an empty constructor, so all of its behavior is inherited.
 */
namespace Veldatix.Torvalix.App.Views
{
    public class IssueCreationDetailsPage : IssueDetailsTab
    {
        public IssueCreationDetailsPage()
        {
        }
    }
}
