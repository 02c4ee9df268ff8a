/*
 * Table section with a bindable IsVisible that defaults to true and is registered under the name
 * "IsVisibleProperty".
 */
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    public class VisibilityAwareTableSection : TableSectionBase
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create("IsVisibleProperty",
            typeof(bool),
            typeof(VisibilityAwareTableSection), true, BindingMode.OneWay);

        public bool IsVisible
        {
            get => (bool) GetValue(IsVisibleProperty);
            set
            {
                SetValue(IsVisibleProperty, value);
                // processVisibilityChange runs only when this property setter is used. A binding
                // or a direct SetValue call skips it.
                processVisibilityChange(value);
            }
        }

        private void processVisibilityChange(bool isVisible)
        {
        }
    }
}
