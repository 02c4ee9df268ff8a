/*
 * Grid-based card whose child views come from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Pickers
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EnumPickerCard : Grid
	{
		public EnumPickerCard()
		{
			InitializeComponent();
		}
	}
}
