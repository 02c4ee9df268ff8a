/*
 * Loads the popup's XAML layout and, whenever the popup appears, gives keyboard focus to the
 * editor that layout defines.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IssueDetailedDescriptionEditorPopupPage : PopupBasePage
    {
        public IssueDetailedDescriptionEditorPopupPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Queued on the main thread so that focusing runs after the appearing call returns.
            Device.BeginInvokeOnMainThread(() =>
            {
                detailedDescriptionEditor.Focus();
            });
        }
    }
}
