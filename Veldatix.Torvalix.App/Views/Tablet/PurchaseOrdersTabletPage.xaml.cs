/*
 * A tablet flyout page whose layout is defined in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Veldatix.Torvalix.App.Service;
using Veldatix.Torvalix.App.Service.Localization;

namespace Veldatix.Torvalix.App.Views.Tablet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseOrdersTabletPage : FlyoutPage
    {
        public PurchaseOrdersTabletPage()
        {
            // Builds the elements defined in XAML; code that touches them must run after this
            // call.
            InitializeComponent();
        }
    }
}
