/*
 * Shows a vendor as one label, which is rebuilt each time the binding context changes.
 */
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.UserControls
{
    /// <summary>A vendor in the list of vendors: its number and name.</summary>
    public class VendorCard : ContentView
    {
        private readonly Label _label = new Label();

        public VendorCard()
        {
            Content = _label;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A VendorViewModel is shown as its number then its name; No 1040 with Name Main
            // Supply gives "1040 Main Supply". Any other context clears the label.
            _label.Text = BindingContext is VendorViewModel vendor ? $"{vendor.Entity.No} {vendor.Entity.Name}" : null;
        }
    }
}
