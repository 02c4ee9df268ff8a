/*
 * Code-behind for a page whose XAML is compiled at build time, deriving from
 * EventAwareContentPage.
 */
using Veldatix.Base.App.Service.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Veldatix.Torvalix.App.UserControls;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectsPage : EventAwareContentPage
    {
        public ProjectsPage()
        {
            // Builds the XAML-declared controls, so it must run before they are used.
            InitializeComponent();
        }
    }
}
