/*
 * A grid control that pairs a label with an entry, exposing bindable properties for the label
 * text, the entry text, an automation identifier and a maximum length. A text-changed handler
 * trims the entry's input whenever it grows past the maximum length.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls.TableViewControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TableViewEntry : Grid
    {
        public static readonly BindableProperty LabelTextProperty = BindableProperty.Create(nameof(LabelText),
            typeof(string),
            typeof(Label));

        /// <summary>
        /// Two-way binding lets text the user types flow back to the bound source, not only from
        /// it.
        /// </summary>
        public static readonly BindableProperty EntryTextProperty = BindableProperty.Create(nameof(EntryText),
            typeof(string),
            typeof(ExtendedEntry),
            default(string),
            BindingMode.TwoWay);

        public static readonly BindableProperty AutomationIdNameProperty = BindableProperty.Create(nameof(AutomationIdName),
            typeof(string),
            typeof(ExtendedEntry));

        /// <summary>
        /// The default of 0 means no length limit, because the handler returns early for any value
        /// of zero or below.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(
            nameof(MaxLength),
            typeof(int),
            typeof(ExtendedEntry),
            0
            );

        public string LabelText
        {
            get => (string)GetValue(LabelTextProperty);
            set => SetValue(LabelTextProperty, value);
        }

        public string EntryText
        {
            get => (string)GetValue(EntryTextProperty);
            set => SetValue(EntryTextProperty, value);
        }

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        public string AutomationIdName
        {
            get => (string)GetValue(AutomationIdNameProperty);
            set => SetValue(AutomationIdNameProperty, value);
        }

        public TableViewEntry()
        {
            InitializeComponent();
        }

        private void Entry_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (MaxLength <= 0)
                return;

            if (!(sender is ExtendedEntry extendedEntry))
                return;

            var entryText = extendedEntry.Text;

            if (string.IsNullOrEmpty(entryText))
                return;

            // Only the last character is removed per call. Setting Text raises TextChanged again,
            // so a paste of "abcdefg" with MaxLength 5 goes to "abcdef", then to "abcde".
            if (entryText.Length > MaxLength)
                extendedEntry.Text = entryText.Remove(entryText.Length - 1);
        }
    }
}
