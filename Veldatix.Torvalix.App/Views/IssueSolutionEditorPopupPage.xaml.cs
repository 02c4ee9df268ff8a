/*
 * Popup page that, when it appears, puts keyboard focus in its solution editor.
 */
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IssueSolutionEditorPopupPage : PopupBasePage
    {
        public IssueSolutionEditorPopupPage()
        {
            InitializeComponent();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Focus is posted to the main-thread dispatcher instead of being set directly inside
            // the appearing handler.
            Device.BeginInvokeOnMainThread(() =>
            {
                solutionEditor.Focus();
            });
        }
    }
}
