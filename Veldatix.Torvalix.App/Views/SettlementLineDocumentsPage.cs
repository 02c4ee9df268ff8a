/*
 * Takes all its behavior from TorvalixDocumentsPage; the empty constructor only runs the base one.
 */
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Views
{
    public class SettlementLineDocumentsPage : TorvalixDocumentsPage
    {
        public SettlementLineDocumentsPage()
        {
        }
    }
}
