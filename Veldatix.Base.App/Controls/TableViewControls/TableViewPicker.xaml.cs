/*
 * A grid row that shows a label and a picker value and runs a bound command when tapped. Label
 * text, picker text, command, parameter and automation name are exposed as bindable properties.
 * The constructor attaches one tap recognizer to the grid, and that recognizer forwards taps to
 * the bound Command with CommandParameter.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls.TableViewControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TableViewPicker : Grid
    {
        public static readonly BindableProperty LabelTextProperty =
            BindableProperty.Create(nameof(LabelText), typeof(string), typeof(Label));

        /// <summary>
        /// Two-way by default, so a value set on the control flows back to the bound source without
        /// the binding asking for it.
        /// </summary>
        public static readonly BindableProperty PickerTextProperty =
            BindableProperty.Create(nameof(PickerText), typeof(string), typeof(Label),
                defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TableViewPicker));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TableViewPicker));

        public static readonly BindableProperty AutomationIdNameProperty =
            BindableProperty.Create(nameof(AutomationIdName), typeof(string), typeof(Image));

        private TapGestureRecognizer _tapGestureRecognizer;

        public TableViewPicker()
        {
            InitializeComponent();
            // Reading the property below creates the recognizer on first access, so this adds that
            // single cached instance.
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        public string LabelText
        {
            get => (string) GetValue(LabelTextProperty);
            set => SetValue(LabelTextProperty, value);
        }

        public string PickerText
        {
            get => (string) GetValue(PickerTextProperty);
            set => SetValue(PickerTextProperty, value);
        }

        /// <summary>
        /// Built once and kept in the field; later reads return the same recognizer rather than a
        /// new one.
        /// </summary>
        private TapGestureRecognizer tapGestureRecognizer => _tapGestureRecognizer ??
                                                             (_tapGestureRecognizer = new TapGestureRecognizer
                                                                 {Command = command});

        public ICommand Command
        {
            get => (ICommand) GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }


        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }


        public string AutomationIdName
        {
            get => (string) GetValue(AutomationIdNameProperty);
            set => SetValue(AutomationIdNameProperty, value);
        }

        /// <summary>
        /// Command and CommandParameter are read at tap time, so rebinding them later still takes
        /// effect, and a null Command makes the tap do nothing. The can-execute delegate reports
        /// IsEnabled.
        /// </summary>
        private ICommand command => new Command(() => { Command?.Execute(CommandParameter); }, () => { return IsEnabled; });
    }
}
