/*
 * Flips a bool bindable property each time the tap handler wired up in XAML fires; the property
 * starts false and binds two-way by default.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpandButton : ContentView
    {
        public ExpandButton()
        {
            this.InitializeComponent();
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // SetValue, called through the wrapper, pushes the flipped value back to any source
            // bound two-way.
            _isExpanded = !_isExpanded;
        }

        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(
                nameof(_isExpanded),
                typeof(bool),
                typeof(ExpandButton),
                false,
                BindingMode.TwoWay);

        private bool _isExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }
    }
}
