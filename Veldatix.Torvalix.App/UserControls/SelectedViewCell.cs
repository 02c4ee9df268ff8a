using Xamarin.Forms;

namespace Veldatix.Torvalix.App.UserControls
{
	/// <summary>
	/// View cell whose selection state follows the IsExpanded property of its item.
	/// </summary>
	public class SelectedViewCell : ViewCell
	{
		/// <summary>
		/// Bindable property backing IsSelected.
		/// </summary>
		public static BindableProperty IsSelectedProperty = BindableProperty.Create("IsSelected", typeof(bool), typeof(SelectedViewCell), false, BindingMode.TwoWay);

		/// <summary>
		/// Get and set a property that indicates whether a view cell is selected or not.
		/// </summary>
		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}
		
		public SelectedViewCell()
			: base()
		{
			// The path is resolved on the item set as BindingContext; with the property's TwoWay
			// default, setting IsSelected also writes IsExpanded back to the item.
			SetBinding(IsSelectedProperty, "IsExpanded");
		}
	}
}
