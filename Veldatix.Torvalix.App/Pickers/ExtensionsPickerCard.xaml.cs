/*
 * Grid-based card whose layout comes from compiled XAML; the code-behind only loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Veldatix.Torvalix.Shared.Model;
using Veldatix.Torvalix.App.Model;
using Veldatix.Base.App.Controls;

namespace Veldatix.Torvalix.App.Pickers
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ExtensionsPickerCard : Grid
	{
        public ExtensionsPickerCard()
        {
            // Builds the child views declared in the XAML into this grid.
            InitializeComponent();
        }
    }
}
