/*
 * Provides a Grid-based labelled editor row whose label text, editor height, text, length limit,
 * enabled state and automation name are bindable properties for markup to bind to. The constructor
 * builds the child views from this partial class's compiled XAML. Editor_OnTextChanged keeps the
 * text within MaxLength by trimming characters whenever the editor's text grows past the limit.
 */
namespace Veldatix.Base.App.Controls.TableViewControls {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TableViewEditor : global::Xamarin.Forms.Grid {
        
        public TableViewEditor() {
            // Must run first so the child views described in markup exist before any binding or
            // handler touches them.
            this.InitializeComponent();
        }
        
        public string LabelText {
            get {
                return ((string)(base.GetValue(TableViewEditor.LabelTextProperty)));
            }
            set {
                base.SetValue(TableViewEditor.LabelTextProperty, value);
            }
        }
        
        public double EditorHeight {
            get {
                return ((double)(base.GetValue(TableViewEditor.EditorHeightProperty)));
            }
            set {
                base.SetValue(TableViewEditor.EditorHeightProperty, value);
            }
        }
        
        /// <summary>
        /// The only property registered as TwoWay, so edits made in the editor can flow back to a
        /// bound source.
        /// </summary>
        public string EditorText {
            get {
                return ((string)(base.GetValue(TableViewEditor.EditorTextProperty)));
            }
            set {
                base.SetValue(TableViewEditor.EditorTextProperty, value);
            }
        }
        
        /// <summary>
        /// Zero or a negative value means no limit is enforced, because Editor_OnTextChanged
        /// returns at once.
        /// </summary>
        public int MaxLength {
            get {
                return ((int)(base.GetValue(TableViewEditor.MaxLengthProperty)));
            }
            set {
                base.SetValue(TableViewEditor.MaxLengthProperty, value);
            }
        }
        
        public bool IsEditorEnabled {
            get {
                return ((bool)(base.GetValue(TableViewEditor.IsEditorEnabledProperty)));
            }
            set {
                base.SetValue(TableViewEditor.IsEditorEnabledProperty, value);
            }
        }
        
        public string AutomationIdName {
            get {
                return ((string)(base.GetValue(TableViewEditor.AutomationIdNameProperty)));
            }
            set {
                base.SetValue(TableViewEditor.AutomationIdNameProperty, value);
            }
        }
        
        /// <summary>
        /// If sender is not a ScrollableEditor, temp is null, tx becomes null and the method
        /// returns without changing anything.
        /// </summary>
        private void Editor_OnTextChanged(object sender, global::Xamarin.Forms.TextChangedEventArgs e) {
            if ((this.MaxLength <= 0)) {
                return;
            }
            global::Veldatix.Base.App.Controls.ScrollableEditor temp = sender as global::Veldatix.Base.App.Controls.ScrollableEditor;
            string tx = ((global::Xamarin.Forms.InputView)(temp))?.Text;
            if (string.IsNullOrEmpty(tx)) {
                return;
            }
            // Each pass removes only the last character. Assigning Text raises TextChanged again,
            // so the handler repeats until the text fits. For example, with MaxLength 5, pasting
            // "abcdefgh" trims to "abcdefg", then "abcdef", then "abcde".
            if ((tx.Length > this.MaxLength)) {
                ((global::Xamarin.Forms.InputView)(temp)).Text = tx.Remove(tx.Length - 1);
            }
        }
        
        public static readonly global::Xamarin.Forms.BindableProperty LabelTextProperty = global::Xamarin.Forms.BindableProperty.Create("LabelText", typeof(string), typeof(global::Xamarin.Forms.Label), default(string), defaultBindingMode: global::Xamarin.Forms.BindingMode.OneWay);
        
        /// <summary>
        /// Defaults to 100.0 when no height is set.
        /// </summary>
        public static readonly global::Xamarin.Forms.BindableProperty EditorHeightProperty = global::Xamarin.Forms.BindableProperty.Create("EditorHeight", typeof(double), typeof(global::Veldatix.Base.App.Controls.ScrollableEditor), ((double)(100.0)), defaultBindingMode: global::Xamarin.Forms.BindingMode.OneWay);
        
        public static readonly global::Xamarin.Forms.BindableProperty EditorTextProperty = global::Xamarin.Forms.BindableProperty.Create("EditorText", typeof(string), typeof(global::Veldatix.Base.App.Controls.ScrollableEditor), default(string), global::Xamarin.Forms.BindingMode.TwoWay);
        
        /// <summary>
        /// Defaults to 0, so a new control has no length limit until one is assigned.
        /// </summary>
        public static readonly global::Xamarin.Forms.BindableProperty MaxLengthProperty = global::Xamarin.Forms.BindableProperty.Create("MaxLength", typeof(int), typeof(global::Veldatix.Base.App.Controls.ScrollableEditor), ((int)(0)), defaultBindingMode: global::Xamarin.Forms.BindingMode.OneWay);
        
        /// <summary>
        /// Defaults to true, so the editor starts enabled.
        /// </summary>
        public static readonly global::Xamarin.Forms.BindableProperty IsEditorEnabledProperty = global::Xamarin.Forms.BindableProperty.Create("IsEditorEnabled", typeof(bool), typeof(global::Veldatix.Base.App.Controls.ScrollableEditor), true, defaultBindingMode: global::Xamarin.Forms.BindingMode.OneWay);
        
        public static readonly global::Xamarin.Forms.BindableProperty AutomationIdNameProperty = global::Xamarin.Forms.BindableProperty.Create("AutomationIdName", typeof(string), typeof(global::Veldatix.Base.App.Controls.ScrollableEditor), default(string), defaultBindingMode: global::Xamarin.Forms.BindingMode.OneWay);
    }
}
