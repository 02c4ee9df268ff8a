/*
 * A Grid card whose content is declared in compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Pickers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettlementQuantitiesPickerCard : Grid
    {
        public SettlementQuantitiesPickerCard()
        {
            // Builds the children declared in the XAML; without this call the grid stays empty.
            InitializeComponent();
        }
    }
}
