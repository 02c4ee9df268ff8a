/*
 * Code-behind for a compiled XAML page that adds nothing beyond loading its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlotsPage : Veldatix.Base.App.Views.AppearanceAwareContentPage
	{
		public PlotsPage ()
		{
			InitializeComponent ();
		}
	}
}
