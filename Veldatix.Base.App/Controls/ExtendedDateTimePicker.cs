using System;
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    /// <summary>A picker of a date and a time, which may be empty.</summary>
    public class ExtendedDateTimePicker : DatePicker
    {
        /// <summary>
        /// This is kept apart from the inherited Date, which cannot hold null. It binds two-way and
        /// starts as null.
        /// </summary>
        public static readonly BindableProperty NullableDateTimeProperty =
            BindableProperty.Create(nameof(NullableDateTime), typeof(DateTime?), typeof(ExtendedDateTimePicker), null, BindingMode.TwoWay);

        public DateTime? NullableDateTime
        {
            get => (DateTime?)GetValue(NullableDateTimeProperty);
            set => SetValue(NullableDateTimeProperty, value);
        }
    }
}
