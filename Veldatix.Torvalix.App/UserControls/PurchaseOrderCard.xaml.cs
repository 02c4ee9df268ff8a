/*
 * A Grid-based control whose content is declared in its XAML, compiled rather than parsed at run
 * time.
 */
namespace Veldatix.Torvalix.App.UserControls {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class PurchaseOrderCard : global::Xamarin.Forms.Grid {
        
        public PurchaseOrderCard() {
            // Builds the XAML-declared children; without this call the grid stays empty.
            this.InitializeComponent();
        }
    }
}
