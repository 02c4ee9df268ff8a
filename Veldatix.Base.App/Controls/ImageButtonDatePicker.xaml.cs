/*
 * Shows a date picker that is opened from a button, with a different arrangement on each platform.
 * On Android the picker is shrunk to 1x1 and placed under the button in one grid cell, and the
 * button focuses it. On UWP only the picker is shown. On iOS the button focuses a hidden extra
 * picker that is created lazily and added once a binding context exists; its date is copied into
 * _datePicker when its focus changes. The minimum and maximum dates go to the extra picker on iOS
 * and to _datePicker elsewhere.
 */
using System;
using System.ComponentModel;
using Prism.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls 
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImageButtonDatePicker : StackLayout
	{
        /// <summary>
        /// Used only on iOS: it stays hidden, and its date is copied into _datePicker.
        /// </summary>
        private DatePicker _extraDatePickerForIos;

		public static readonly BindableProperty MininmumDateProperty = BindableProperty.Create(
			propertyName: "MininmumDate",
			returnType: typeof(DateTime),
			declaringType: typeof(ImageButtonDatePicker),
			propertyChanged: (bindable, oldValue, newValue) =>
            {
                ImageButtonDatePicker imageButtonDatePicker = (ImageButtonDatePicker)bindable;
                // On iOS the limit goes to the extra picker, which is created here if needed, and
                // that picker's date is then reset to now; other platforms set the limit on
                // _datePicker.
                if (Device.RuntimePlatform == "iOS")
                {
                    imageButtonDatePicker.getExtraDatePickerForIos().MinimumDate = (DateTime)newValue;
                    imageButtonDatePicker.getExtraDatePickerForIos().Date = DateTime.Now;
                }
                else imageButtonDatePicker._datePicker.MinimumDate = (DateTime)newValue;
            },
			defaultValue: DateTime.MinValue
        );

		public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(
			propertyName: "MaximumDate",
			returnType: typeof(DateTime),
			declaringType: typeof(ImageButtonDatePicker),
			propertyChanged: (bindable, oldValue, newValue) =>
            {
                ImageButtonDatePicker imageButtonDatePicker = (ImageButtonDatePicker)bindable;
                if (Device.RuntimePlatform == "iOS")
                {
                    imageButtonDatePicker.getExtraDatePickerForIos().MaximumDate = (DateTime)newValue;
                    imageButtonDatePicker.getExtraDatePickerForIos().Date = DateTime.Now;
                }
                else imageButtonDatePicker._datePicker.MaximumDate = (DateTime)newValue;
            },
			defaultValue: DateTime.MaxValue
        );

		public DateTime MininmumDate
		{
			set
			{
				SetValue(MininmumDateProperty, value);	
			}
			get
			{
				return (DateTime)GetValue(MininmumDateProperty);
			}
		}

		public DateTime MaximumDate
		{
			set
			{
				SetValue(MaximumDateProperty, value);	
			}
			get
			{
				return (DateTime)GetValue(MaximumDateProperty);
			}
		}

        public ImageButtonDatePicker()
        {
            InitializeComponent();
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    _button.IsVisible = true;
                    _datePicker.IsVisible = true;
                    // hide datepicker so that only native is visible
                    _datePicker.WidthRequest = 1D;
                    _datePicker.HeightRequest = 1D;
                    _datePicker.HorizontalOptions = LayoutOptions.Center;
                    // The single-row grid puts the 1x1 picker and the button in cell 0,0; the
                    // button, added last, lies over the picker.
                    Grid g = new Grid();
                    g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    g.Children.Add(_datePicker, 0, 0);
                    g.Children.Add(_button, 0, 0);
                    // The stack layout's own children are cleared first, so the two views are held
                    // only by the grid.
                    Children.Clear();
                    Children.Add(g);
                    break;

                case "UWP":
                    _button.IsVisible = false;
                    _datePicker.IsVisible = true;
                    break;

                case "iOS":
                    _button.IsVisible = true;
                    _datePicker.IsVisible = false;
                    break;
            }

            // Every platform gets the same command; buttonClicked decides which picker to focus.
            _button.Command = new DelegateCommand(buttonClicked);
            BindingContextChanged += bindingContextChanged;
        }

        private void bindingContextChanged(object sender, EventArgs e)
        {
            // The extra picker joins the layout once a binding context is present; the Contains
            // check stops repeated context changes from adding it twice.
            if (BindingContext != null)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    var datePicker = getExtraDatePickerForIos();
                    if (!Children.Contains(datePicker))
                    {
                        Children.Add(datePicker);
                    }
                }
            }
        }

        private DatePicker getExtraDatePickerForIos()
        {
            if (_extraDatePickerForIos == null)
            {
                var datePicker = new DatePicker();
                datePicker.IsVisible = false;
                datePicker.Date = _datePicker.Date;
                datePicker.PropertyChanged += datePickerForIosPropertyChanged;
                _extraDatePickerForIos = datePicker;
            }
            return _extraDatePickerForIos;
        }

        private void datePickerForIosPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsFocused changes both when the picker opens and when it closes, so the date chosen
            // on iOS reaches _datePicker no later than when the picker is dismissed.
            if (e.PropertyName == "IsFocused")
            {
                _datePicker.Date = getExtraDatePickerForIos().Date;
            }
        }

        private void buttonClicked()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Focus is queued on the main thread; on iOS it goes to the hidden extra picker,
                // elsewhere to _datePicker.
                Device.BeginInvokeOnMainThread(() =>
                {
                    getExtraDatePickerForIos().Focus();
                });
            }
            else 
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    _datePicker.Focus();
                });
            }            
        }

        public DelegateCommand ButtonClicked { get; set; }
        /// <summary>
        /// The getter reports only the button's state, while the setter enables or disables both
        /// the button and _datePicker; the iOS extra picker is left as it is.
        /// </summary>
        public bool IsElementEnabled
        {
            get
            {
                return _button.IsEnabled;
            }

            set
            {
                _button.IsEnabled = value;
                _datePicker.IsEnabled = value;
            }
        }
    }
}
