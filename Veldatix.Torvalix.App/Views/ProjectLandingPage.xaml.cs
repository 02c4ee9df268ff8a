/*
 * Code-behind that loads this page's layout from XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectLandingPage
    {
        public ProjectLandingPage()
        {
            // Named XAML elements exist only after this call.
            InitializeComponent();
        }
    }
}
