/*
 * Code-behind for a Grid-derived card whose content is declared in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Veldatix.Torvalix.App.ViewModel;

namespace Veldatix.Torvalix.App.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlotCard : Grid
    {
        public PlotCard()
        {
            // Loads the XAML layout into this grid.
            InitializeComponent();
        }
    }
}
