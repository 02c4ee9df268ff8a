/*
 * Plot comments page that reuses CommentsPage without adding any behaviour.
 */
namespace Veldatix.Torvalix.App.Views
{
    public class PlotCommentsPage : CommentsPage
    {
        public PlotCommentsPage()
            : base()
        {
        }
    }
}
