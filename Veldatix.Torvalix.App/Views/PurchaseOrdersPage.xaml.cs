/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
namespace Veldatix.Torvalix.App.Views
{
	[global::Xamarin.Forms.Xaml.XamlCompilation (global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class PurchaseOrdersPage : Veldatix.Base.App.Views.AppearanceAwareContentPage
	{
		public PurchaseOrdersPage ()
		{
			// Builds the XAML-declared controls; named elements stay null until this runs.
			this.InitializeComponent ();
		}
	}
}
