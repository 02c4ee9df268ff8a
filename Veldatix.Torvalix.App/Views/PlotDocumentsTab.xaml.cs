/*
 * Documents tab that the plot details tabbed page adds; it only reuses TorvalixDocumentsPage.
 */
namespace Veldatix.Torvalix.App.Views
{
    public class PlotDocumentsTab : TorvalixDocumentsPage
    {
        public PlotDocumentsTab()
            : base()
        {
        }
    }
}
