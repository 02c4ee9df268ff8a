/*
 * A Grid-based row, laid out by its compiled XAML, that exposes a label text and a switch state as
 * bindable properties for pages to bind against; the switch state defaults to false.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Veldatix.Base.App.Controls.TableViewControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class TableViewEntrySwitch : Grid
    {

        public static readonly BindableProperty LabelTextProperty =
            BindableProperty.Create(
                "LabelText",
                typeof(string),
                typeof(Label));


        public string LabelText
        {
            get =>(string)GetValue(LabelTextProperty);
            set => SetValue(LabelTextProperty, value);
        }


        /// <summary>
        /// The default mode is TwoWay, so bindings that don't name a mode also write switch changes
        /// back to their source.
        /// </summary>
        public static readonly BindableProperty SwitchToggleProperty =
            BindableProperty.Create(
                "SwitchToggle",
                typeof(bool),
                typeof(Switch),
                false,
                BindingMode.TwoWay);


        public bool SwitchToggle
        {
            get => (bool)GetValue(SwitchToggleProperty);
            set => SetValue(SwitchToggleProperty, value);
        }

        public TableViewEntrySwitch()
        {
            // Builds the children declared in the XAML, so they exist only after this call.
            InitializeComponent();
        }
    }
}
