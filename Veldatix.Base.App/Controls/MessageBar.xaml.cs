/*
 * A layout control that shows an image and a text label. Image width and source are passed
 * straight through to the image element, and the description is a bindable property whose change
 * callback copies each new value into the label, so none of this holds its own state.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageBar : StackLayout
    {
        public MessageBar()
        {
            InitializeComponent();
        }

        public double ImageWidth
        {
            get => MessageBarImage.WidthRequest;
            set
            {
                MessageBarImage.WidthRequest = value;
            }
        }
        /// <summary>
        /// The default is an empty string and binding is two-way; the change callback is the only
        /// code here that writes the label text.
        /// </summary>
        public static readonly BindableProperty DescriptionProperty =
            BindableProperty.Create("Description",
                typeof(string),
                typeof(MessageBar),
                "",
                BindingMode.TwoWay,
                propertyChanged: descriptionPropertyChanged);

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public Xamarin.Forms.ImageSource ImageSource
        {
            get => MessageBarImage.Source;
            set
            {
                MessageBarImage.Source = value;
            }
        }

        static void descriptionPropertyChanged(BindableObject bindable, Object oldvalue, Object newvalue)
        {
            MessageBar message = (MessageBar)bindable;
            // A null value, such as a binding set to null, clears the label instead of throwing.
            message.MessageBarLabel.Text = newvalue?.ToString() ?? string.Empty;
        }
    }
}
