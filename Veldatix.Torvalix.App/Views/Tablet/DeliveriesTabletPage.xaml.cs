/*
 * Flyout page code-behind whose constructor just creates the controls declared in its compiled
 * XAML.
 */
using Xamarin.Forms.Xaml;


namespace Veldatix.Torvalix.App.Views.Tablet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveriesTabletPage : Xamarin.Forms.FlyoutPage
    {
        public DeliveriesTabletPage()
        {
            this.InitializeComponent();
        }
    }
}
