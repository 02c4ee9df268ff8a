/*
 * A popup picker page with an empty constructor, so it behaves exactly as PickerPopupBasePage
 * does.
 */
using Veldatix.Base.App.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Pickers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class CostObjectPickerPopupPage : Base.App.Views.PickerPopupBasePage
    {
        public CostObjectPickerPopupPage()
        {
        }
    }
}
