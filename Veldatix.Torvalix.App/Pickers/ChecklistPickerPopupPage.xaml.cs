/*
 * A popup picker page that defines no members and takes its behavior from PickerPopupBasePage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Pickers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class ChecklistPickerPopupPage : Base.App.Views.PickerPopupBasePage
    {
        /// <summary>
        /// Only the base page constructor runs, since this one does nothing.
        /// </summary>
        public ChecklistPickerPopupPage()
        {
        }
    }
}
