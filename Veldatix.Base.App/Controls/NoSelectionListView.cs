/*
 * Keeps a list view from holding a selection: both constructors hook ItemSelected, and the handler
 * clears SelectedItem each time.
 */
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    public class NoSelectionListView : ListView
    {
        public NoSelectionListView(ListViewCachingStrategy listViewCachingStrategy) : base(listViewCachingStrategy)
        {
            ItemSelected += OnItemSelected;
        }

        public NoSelectionListView()
        {
            ItemSelected += OnItemSelected;
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs selectedItemChangedEventArgs)
        {
            // Clearing raises ItemSelected once more with a null item. Setting null again changes
            // nothing, so the cycle ends there.
            SelectedItem = null;
        }
    }
}
