/*
 * Code-behind for a flyout page whose XAML is compiled at build time; the constructor only loads
 * that markup.
 */
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views.Tablet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplicationsTabletPage : Xamarin.Forms.FlyoutPage
    {
        public ApplicationsTabletPage()
        {
            this.InitializeComponent();
        }
    }
}
