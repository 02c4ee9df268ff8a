/*
 * Comments tab that the plot details tabbed page adds; it only reuses CommentsPage.
 */
namespace Veldatix.Torvalix.App.Views
{
    public class PlotCommentsTab : CommentsPage
    {
        public PlotCommentsTab()
            : base()
        {
        }
    }
}
