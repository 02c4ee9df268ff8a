/*
 * Wraps two labels into a tappable checkbox: a tap handler flips IsChecked, and each bindable
 * property's change callback pushes the new value straight into the labels. The IsChecked callback
 * also swaps the box glyph and raises CheckedChanged, so code that sets IsChecked directly or
 * through a binding gets the same notification as a tap.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls 
{
	public partial class ExtendedCheckBox : ContentView
	{
        /// <summary>
        /// The callback runs only when the value actually changes, so _textLabel keeps whatever
        /// text it had until Text is first set to something other than null.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(propertyName: "Text",
                returnType: typeof(string),
                declaringType: typeof(ExtendedCheckBox),
                defaultValue: default(string),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    ((ExtendedCheckBox)bindable)._textLabel.Text = (string)newValue;
                });

        public string Text
        {
            set
            {
                SetValue(TextProperty, value);
            }
            get
            {
                return (string)GetValue(TextProperty);
            }
        }

        /// <summary>
        /// Defaults to the platform's default Label size; the callback applies every change to both
        /// labels so the glyph and the text stay the same size.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(propertyName: "FontSize", 
                returnType: typeof(double), 
                declaringType: typeof(ExtendedCheckBox), 
                defaultValue: Device.GetNamedSize(NamedSize.Default, typeof(Label)), 
                defaultBindingMode: BindingMode.OneWay, 
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    ExtendedCheckBox extendedCheckBox = (ExtendedCheckBox)bindable;
                    extendedCheckBox._boxLabel.FontSize = (double)newValue;
                    extendedCheckBox._textLabel.FontSize = (double)newValue;
                });

        /// <summary>
        /// Lets XAML give named sizes as well as plain numbers.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            set
            {
                SetValue(FontSizeProperty, value);
            }
            get
            {
                return (double)GetValue(FontSizeProperty);
            }
        }

        /// <summary>
        /// Because the callback fires only on a change, setting IsChecked to its current value
        /// neither redraws the glyph nor raises CheckedChanged.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(propertyName: "IsChecked",
            returnType: typeof(bool),
            declaringType: typeof(ExtendedCheckBox),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                ExtendedCheckBox check = (ExtendedCheckBox)bindable;
                check._boxLabel.Text = (bool)newValue ? "☑" : "☐";
                check.CheckedChanged?.Invoke(check, (bool)newValue);
            });
        public bool IsChecked
        {
            set
            {
                SetValue(IsCheckedProperty, value);
            }
            get
            {
                return (bool)GetValue(IsCheckedProperty);
            }
        }

        public event EventHandler<bool> CheckedChanged;

        public ExtendedCheckBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Toggling through the property sends the change through IsCheckedProperty's callback
        /// instead of updating the labels here.
        /// </summary>
        private void OnCheckBoxTapped(object sender, EventArgs args)
        {
            IsChecked = !IsChecked;
        }
    }
}
