/*
 * Takes all its behavior from CommentsPage; the empty constructor only runs the base one.
 */
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Views
{
    public class SettlementLineCommentsPage : CommentsPage
    {
        public SettlementLineCommentsPage()
        {
        }
    }
}
