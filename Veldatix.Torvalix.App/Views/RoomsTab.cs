/*
 * Reuses RoomsPage unchanged; the empty constructor only runs the base constructor, which loads
 * the markup.
 */
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Views
{
    public class RoomsTab : RoomsPage
    {
        public RoomsTab()
        {
        }
    }
}
