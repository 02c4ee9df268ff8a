/*
 * Declares a popup page whose behaviour comes wholly from its base page; it adds no members of its
 * own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Pickers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class ResponsiblePersonPickerPopupPage : Veldatix.Base.App.Views.PickerPopupBasePage
    {
        public ResponsiblePersonPickerPopupPage() : base() { }
    }
}
