/*
 * A popup picker page that adds nothing to PickerPopupBasePage; the base constructor does all
 * setup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Pickers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class ElementPickerPopupPage : Veldatix.Base.App.Views.PickerPopupBasePage
    {
        public ElementPickerPopupPage()
        {
        }
    }
}
