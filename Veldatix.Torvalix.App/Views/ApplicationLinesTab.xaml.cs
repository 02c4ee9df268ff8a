/*
 * Code-behind for a XAML page that builds its controls when constructed and clears the list's
 * selection each time the page's binding context changes.
 */
using Veldatix.Torvalix.App.Service;
using Veldatix.Torvalix.App.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplicationLinesTab : EventAwareContentPage
    {
        public ApplicationLinesTab()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Without this, an item selected under the previous binding context would stay
            // selected.
            applicationLineList.SelectedItem = null;
        }
    }
}
