/*
 * Code-behind for a XAML popup page that inherits its picker behavior from PickerPopupBasePage.
 */
using Veldatix.Base.App.Views;
using Veldatix.Torvalix.App.Service.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Pickers
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ElementsPickerPopupPage : PickerPopupBasePage
    {
        public ElementsPickerPopupPage()
        {
            // Builds the controls declared in the page's compiled XAML; without this call the page
            // stays empty.
            InitializeComponent();
        }
    }
}
