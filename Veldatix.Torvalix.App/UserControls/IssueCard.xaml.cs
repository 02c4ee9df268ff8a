/*
 * A Grid-derived card whose content and layout come entirely from its compiled XAML markup.
 */
using Veldatix.Torvalix.Shared.Model;
using Veldatix.Torvalix.App.ViewModel;
using Veldatix.Base.App.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.UserControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IssueCard : Grid
	{
		public IssueCard()
		{
			// Builds the children declared in XAML; without this call the grid stays empty.
			InitializeComponent();
		}
	}
}
