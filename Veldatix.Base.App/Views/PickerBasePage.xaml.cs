/*
 * Code-behind for a XAML picker page that builds its compiled layout when constructed and forwards
 * list item appearance events to infinite scrolling.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerBasePage : SafeAreaContentPage
    {
        public PickerBasePage()
        {
            InitializeComponent();
        }

        private void ListView_OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Each appearing item's event is passed on with PickerItem as the item type.
            ListView.HandleInfiniteScrolling<PickerItem>(e);
        }
    }
}
