/*
 * A picker popup page that has only what PickerPopupBasePage gives it, with its XAML compiled.
 */
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Pickers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class UnitOfMeasurePickerPopupPage : Base.App.Views.PickerPopupBasePage
    {
    }
}
