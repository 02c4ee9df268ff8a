/*
 * Code-behind for a tablet flyout page whose layout is declared in XAML and compiled at build
 * time.
 */
using Veldatix.Base.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views.Tablet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectLandingTabletPage : FlyoutPage
    {
        public ProjectLandingTabletPage()
        {
            // Builds the page from its XAML; elements named there stay null until this call runs.
            InitializeComponent();
        }
    }
}
