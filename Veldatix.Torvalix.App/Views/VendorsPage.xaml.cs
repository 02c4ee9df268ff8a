/*
 * Code-behind for a build-time-compiled XAML page whose constructor only builds its declared
 * markup.
 */
using Veldatix.Base.App.Views;
using Veldatix.Torvalix.App.UserControls;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendorsPage : AppearanceAwareContentPage
    {
        public VendorsPage()
        {
            // Creates the controls declared in the page's XAML; without it the page stays empty.
            InitializeComponent();
        }
    }
}
