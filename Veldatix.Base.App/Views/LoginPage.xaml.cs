/*
 * Code-behind for a page whose XAML is compiled at build time and loaded by its constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : AppearanceAwareContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }
    }
}
