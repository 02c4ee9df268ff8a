/*
 * Adds NullableDate, a two-way bindable DateTime? beside the picker's own Date, so that a binding
 * can hold no date. Its default is null.
 */
using System;
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    /// <summary>A date picker whose date may be empty.</summary>
    public class ExtendedDatePicker : DatePicker
    {
        public static readonly BindableProperty NullableDateProperty =
            BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(ExtendedDatePicker), null, BindingMode.TwoWay);

        public DateTime? NullableDate
        {
            get => (DateTime?)GetValue(NullableDateProperty);
            set => SetValue(NullableDateProperty, value);
        }
    }
}
