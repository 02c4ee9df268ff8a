/*
 * Keeps IsValid in step with an Entry's text. It checks once when attached, then again on each
 * text change until it is detached.
 */
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Veldatix.Base.App.Behaviors
{
    /// <summary>Tells whether the text of the entry it is attached to is an e-mail address.</summary>
    public class EmailValidatorBehavior : Behavior<Entry>
    {
        private static readonly Regex _emailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public bool IsValid { get; private set; }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += onTextChanged;
            validate(entry.Text);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= onTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void onTextChanged(object sender, TextChangedEventArgs e)
        {
            validate(e.NewTextValue);
        }

        private void validate(string text)
        {
            IsValid = text != null && _emailRegex.IsMatch(text);
        }
    }
}
