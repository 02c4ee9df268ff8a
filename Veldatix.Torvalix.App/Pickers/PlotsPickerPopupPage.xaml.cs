/*
 * Code-behind for a XAML picker popup page, built on a shared base popup page.
 */
using Veldatix.Base.App.Views;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Pickers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlotsPickerPopupPage : PickerPopupBasePage
    {
        public PlotsPickerPopupPage()
        {
            // Builds the page from its compile-time XAML; without this call the page stays empty.
            InitializeComponent();
        }

    }
}
