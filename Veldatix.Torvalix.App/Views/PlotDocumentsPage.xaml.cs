/*
 * Plot documents page that reuses TorvalixDocumentsPage without adding any behaviour.
 */
namespace Veldatix.Torvalix.App.Views
{
    public class PlotDocumentsPage : TorvalixDocumentsPage
    {
        public PlotDocumentsPage()
            : base()
        {
        }
    }
}
