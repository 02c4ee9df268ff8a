/*
 * Xamarin.Forms page code-behind, with XAML compiled at build time; the constructor loads its
 * markup.
 */
using Veldatix.Torvalix.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcessingErrorsTab : EventAwareContentPage
    {
        public ProcessingErrorsTab()
        {
            // Builds the controls declared in XAML; without this call the page shows nothing.
            this.InitializeComponent();
        }
    }
}
