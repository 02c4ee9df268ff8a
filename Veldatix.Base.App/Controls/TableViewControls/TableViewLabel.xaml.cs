/*
 * A Grid control that exposes a caption, a value text and a text color as bindable properties for
 * XAML or view-model bindings. It also offers a switch that lets its row size to its content. The
 * property wrappers read and write through GetValue/SetValue, so bound changes flow both ways.
 */
namespace Veldatix.Base.App.Controls.TableViewControls {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TableViewLabel : global::Xamarin.Forms.Grid {
        
        /// <summary>
        /// TwoWay by default, so edits made on the control reach the bound source even when the
        /// binding does not set Mode; with no default given, the value starts as null.
        /// </summary>
        public static readonly global::Xamarin.Forms.BindableProperty LabelTextProperty = Xamarin.Forms.BindableProperty.Create("LabelText", typeof(string), typeof(Xamarin.Forms.Label), defaultBindingMode: Xamarin.Forms.BindingMode.TwoWay, propertyChanged: null);

        public static readonly global::Xamarin.Forms.BindableProperty TextProperty = Xamarin.Forms.BindableProperty.Create("Text", typeof(string), typeof(Xamarin.Forms.Label), defaultBindingMode: Xamarin.Forms.BindingMode.TwoWay, propertyChanged: null);

        /// <summary>
        /// Color.Default leaves the color unset until a value or binding supplies one.
        /// </summary>
        public static readonly global::Xamarin.Forms.BindableProperty TextColorProperty = Xamarin.Forms.BindableProperty.Create("TextColor", typeof(global::Xamarin.Forms.Color), typeof(global::Veldatix.Base.App.Controls.TableViewControls.TableViewLabel), defaultValue: Xamarin.Forms.Color.Default, defaultBindingMode: Xamarin.Forms.BindingMode.TwoWay);

        public TableViewLabel() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only; false is ignored, so once set to true the row stays auto-sized.
        /// </summary>
        public bool IsAutoRowHeight {
            set
            {
                if (value)
                {
                    _rowDefinition.Height = global::Xamarin.Forms.GridLength.Auto;
                    // -1 clears any explicit height request, so the control is measured from its
                    // content.
                    HeightRequest = -1;
                }
            }
        }

        public string LabelText {
            get {
                return ((string)(this.GetValue(TableViewLabel.LabelTextProperty)));
            }
            set {
                this.SetValue(TableViewLabel.LabelTextProperty, value);
            }
        }

        public string Text {
            get {
                return ((string)(this.GetValue(TableViewLabel.TextProperty)));
            }
            set {
                this.SetValue(TableViewLabel.TextProperty, value);
            }
        }

        public global::Xamarin.Forms.Color TextColor {
            get {
                return ((global::Xamarin.Forms.Color)(this.GetValue(TableViewLabel.TextColorProperty)));
            }
            set {
                this.SetValue(TableViewLabel.TextColorProperty, value);
            }
        }
    }
}
