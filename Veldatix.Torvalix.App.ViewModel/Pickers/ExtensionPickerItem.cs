/*
 * Picker item that also carries display text for an extension's sales price.
 */
using Veldatix.Base.App.ViewModel.PickerBase;

namespace Veldatix.Torvalix.App.ViewModel.Pickers
{
	public class ExtensionPickerItem : PickerItem
	{
		public string SalesPriceIncl { get; set; }
	}
}
