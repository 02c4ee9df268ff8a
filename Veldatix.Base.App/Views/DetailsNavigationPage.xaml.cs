/*
 * A navigation page whose content and settings come from its XAML, compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailsNavigationPage : Xamarin.Forms.NavigationPage
    {
        public DetailsNavigationPage()
        {
            // Builds the page from its XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
