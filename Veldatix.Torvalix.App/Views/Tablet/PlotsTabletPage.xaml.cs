/*
 * Flyout page code-behind with no logic of its own; its layout comes from compiled XAML.
 */
using Veldatix.Torvalix.Shared.Model;
using Prism.Ioc;
using Veldatix.Torvalix.App.ViewModel;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views.Tablet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlotsTabletPage : Xamarin.Forms.FlyoutPage
    {
        public PlotsTabletPage()
        {
            // Must run in the constructor so the XAML-declared controls exist before the page is
            // shown.
            this.InitializeComponent();
        }
    }
}
