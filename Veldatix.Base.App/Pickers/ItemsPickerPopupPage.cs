/*
 * Popup page inheriting all behaviour from EnumsPickerPopupPage; its empty constructor adds
 * nothing to the base.
 */
namespace Veldatix.Base.App.Pickers
{
	public class ItemsPickerPopupPage : EnumsPickerPopupPage
	{
		public ItemsPickerPopupPage()
		{
			
		}
	}
}
