/*
 * Declares a page type that inherits all its behavior from IssuePinpointTab, adding nothing.
 */
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Views
{
    public class IssueDrawingDetailsPage : IssuePinpointTab
    {
        public IssueDrawingDetailsPage()
        {
        }
    }
}
