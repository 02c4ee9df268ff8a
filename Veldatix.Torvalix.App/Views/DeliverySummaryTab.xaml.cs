/*
 * Code-behind for a XAML page built on EventAwareContentPage; its constructor only loads the
 * compiled layout.
 */
using Veldatix.Torvalix.App.Service.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Veldatix.Torvalix.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeliverySummaryTab : EventAwareContentPage
	{
		public DeliverySummaryTab()
		{
			// Builds the controls declared in XAML; fields named with x:Name stay null until this
			// runs.
			InitializeComponent();
		}
	}
}
