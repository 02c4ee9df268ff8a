/*
 * Code-behind for a XAML page whose markup is compiled at build time.
 */
using Veldatix.Base.App.Views;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProcessingErrorDetailsPage : SafeAreaContentPage
	{
		public ProcessingErrorDetailsPage()
		{
			// Builds the XAML-defined content; named elements are null until this runs.
			InitializeComponent();
		}
	}
}
