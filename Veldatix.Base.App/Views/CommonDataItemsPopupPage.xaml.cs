/*
 * Code-behind for a PopupBasePage subclass whose XAML is compiled at build time.
 */
using Prism.Plugin.Popups;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommonDataItemsPopupPage : PopupBasePage
    {
        public CommonDataItemsPopupPage()
        {
            // Loads the layout declared in the paired XAML.
            InitializeComponent();
        }
    }
}
