/*
 * Picker popup page that adds no members beyond its base popup page; its constructor does nothing.
 */
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Pickers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class IssueTypePickerPopupPage : Base.App.Views.PickerPopupBasePage
    {
        public IssueTypePickerPopupPage()
        {
        }
    }
}
