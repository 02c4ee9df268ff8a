/*
 * Colors two text fields on a line card by whether the bound application line lets the amount and
 * the quantity to receive be edited. Colors are set directly, not bound, so they are recomputed
 * when the binding context changes and on each checkbox change.
 */
using Veldatix.Base.App.Controls;
using Veldatix.Torvalix.App.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.Converters;

namespace Veldatix.Torvalix.App.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplicationLineCard : Grid
    {
        public ApplicationLineCard()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other context, null included, leaves the current colors as they are.
            if (BindingContext is ApplicationLineViewModel applicationLineViewModel)
                updateTextColor(applicationLineViewModel);
        }

        /// <summary>
        /// Reads the editability flags again, since directly set colors would otherwise keep their
        /// earlier values.
        /// </summary>
        private void CheckBoxCheckedChanged(object sender, CheckedEventArgs e)
        {
            if (BindingContext is ApplicationLineViewModel applicationLineViewModel)
                updateTextColor(applicationLineViewModel);
        }

        private void updateTextColor(ApplicationLineViewModel applicationLineViewModel)
        {
            IsEnabledToColorConverter isEnabledToColorConverter = new IsEnabledToColorConverter();

            // The converter's result is cast to Color, so a non-Color return throws here.
            amountToReceive.TextColor = (Color)isEnabledToColorConverter.Convert(applicationLineViewModel.IsAmountToReceiveEditable, amountToReceive.GetType(), "Text", null);
            quantityToReceive.TextColor = (Color)isEnabledToColorConverter.Convert(applicationLineViewModel.IsQuantityToReceiveEditable, quantityToReceive.GetType(), "Text", null);
        }
    }
}
