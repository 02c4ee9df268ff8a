/*
 * A content view holding one label, whose text follows the bindable Text property.
 */
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.UserControls
{
    /// <summary>The header of a group in a grouped list.</summary>
    public class GroupHeaderCard : ContentView
    {
        /// <summary>
        /// The change callback copies each new value into the label, so text set either through a
        /// binding or through the setter reaches the label.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(GroupHeaderCard), null,
                propertyChanged: (bindable, oldValue, newValue) => ((GroupHeaderCard)bindable)._label.Text = (string)newValue);

        private readonly Label _label = new Label();

        public GroupHeaderCard()
        {
            Content = _label;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
