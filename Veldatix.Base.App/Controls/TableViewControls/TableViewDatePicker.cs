/*
 * A grid control that shows a label and a date, exposing both as bindable properties for its
 * compiled XAML layout and for callers to bind to.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls.TableViewControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TableViewDatePicker : Grid
	{
		public static readonly BindableProperty LabelTextProperty = BindableProperty.Create ("LabelText", typeof(string), typeof(Label), default(string), BindingMode.OneWay, null, null, null, null, null);
		
		/// <summary>
		/// Binds two-way by default, so picked dates flow back to the source; the DateTime.Today
		/// default is read once, when the type's static fields initialize.
		/// </summary>
		public static readonly BindableProperty DateProperty = BindableProperty.Create ("Date", typeof(DateTime), typeof(DatePicker), DateTime.Today, BindingMode.TwoWay, null, null, null, null, null);
		
		public TableViewDatePicker ()
		{
			// Builds the child views declared in the XAML layout.
			InitializeComponent ();
		}
		
		public string LabelText {
			get {
				return (string)GetValue (LabelTextProperty);
			}
			set {
				SetValue (LabelTextProperty, value);
			}
		}
		
		public DateTime Date {
			get {
				return (DateTime)GetValue (DateProperty);
			}
			set {
				SetValue (DateProperty, value);
			}
		}
	}
}
