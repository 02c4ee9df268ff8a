/*
 * Filters typed decimal text through an injected validator. On every text change it passes the new
 * text, the previous text and, when nonzero, MinValue to LocalizedDecimalValidator, then writes
 * back whatever comes out. The validator has to be set before the first edit, because the handler
 * calls it without a null check.
 */
using Veldatix.Base.App.Interface.Services;
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    public class LocalizedDecimalEntry : ExtendedEntry
    {
        public static readonly BindableProperty LocalizedDecimalValidatorProperty = BindableProperty.Create("LocalizedDecimalValidator", typeof(ILocalizedDecimalValidator), typeof(LocalizedDecimalEntry));
        public static readonly BindableProperty MinValueProperty = BindableProperty.Create("MinValue", typeof(decimal), typeof(LocalizedDecimalEntry), decimal.Zero);

        public LocalizedDecimalEntry()
        {
            Keyboard = Keyboard.Numeric;
            TextChanged += onEntryTextChanged;
        }

        public decimal MinValue
        {
            get => (decimal) GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public ILocalizedDecimalValidator LocalizedDecimalValidator
        {
            get => (ILocalizedDecimalValidator) GetValue(LocalizedDecimalValidatorProperty);
            set => SetValue(LocalizedDecimalValidatorProperty, value);
        }

        private void onEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            Entry entry = sender as Entry;
            string text = entry?.Text;
            // A MinValue of 0, the default, picks the two-argument overload, so zero can never be
            // passed as a minimum. With MinValue set to 5, the call is Validate(text, old, 5).
            string str = (this.MinValue != 0M ? this.LocalizedDecimalValidator.Validate(text, args.OldTextValue, this.MinValue) : this.LocalizedDecimalValidator.Validate(text, args.OldTextValue));
            if (text == str || entry == null)
                return;
            // Assigning Text raises TextChanged again. That second pass returns early once the
            // validator's output equals the text it was given.
            entry.Text = str;
        }
    }
}
