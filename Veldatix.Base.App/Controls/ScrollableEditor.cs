/*
 * Editor with a two-way bindable SelectTextOnFocus flag that defaults to true. No behaviour is
 * attached to the flag in this class.
 */
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    public class ScrollableEditor : ExtendedEditor
    {
        public static readonly BindableProperty SelectTextOnFocusProperty = BindableProperty.Create("SelectTextOnFocus",
            typeof(bool?),
            typeof(ScrollableEditor), true, BindingMode.TwoWay);

        public bool SelectTextOnFocus
        {
            get => (bool) GetValue(SelectTextOnFocusProperty);
            set => SetValue(SelectTextOnFocusProperty, value);
        }
    }
}
