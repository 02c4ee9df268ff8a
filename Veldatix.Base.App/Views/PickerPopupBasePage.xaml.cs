/*
 * Code-behind for a picker popup page: the constructor loads the page's compiled XAML, and a list
 * handler passes each item-appearing event to HandleInfiniteScrolling with PickerItem as the item
 * type.
 */
using System.Diagnostics.CodeAnalysis;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerPopupBasePage
    {
        public PickerPopupBasePage()
        {
            // This assigns the named ListView field, so it must run before the handler can use it.
            InitializeComponent();
        }

        [SuppressMessage("ReSharper", "Mvvm.ViewModelNotResolved")]
        [SuppressMessage("ReSharper", "Mvvm.BindingWithContextNotResolved")]
        private void ListView_OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            ListView.HandleInfiniteScrolling<PickerItem>(e);
        }
    }
}
