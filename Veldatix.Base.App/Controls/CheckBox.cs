/*
 * A bindable check box view. Checked binds two-way by default, so changes made on the control flow
 * back to the bound source.
 */
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    public class CheckBox : View
    {
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay);

        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            set => SetValue(CheckedProperty, value);
        }

        public string DefaultText { get; set; }

        public bool DisableTextResizing { get; set; }
    }
}
