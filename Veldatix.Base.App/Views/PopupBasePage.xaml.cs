/*
 * A popup page whose XAML markup is compiled ahead of time and loaded on construction.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupBasePage : PopupPage
    {
        public PopupBasePage()
        {
            // Builds the elements declared in the page's XAML.
            InitializeComponent();
        }
    }
}
