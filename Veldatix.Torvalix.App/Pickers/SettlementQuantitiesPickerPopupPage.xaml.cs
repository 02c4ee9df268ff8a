/*
 * Code-behind for a XAML page compiled at build time, whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Pickers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettlementQuantitiesPickerPopupPage 
    {
        public SettlementQuantitiesPickerPopupPage()
        {
            // Named XAML elements stay null until this generated call builds them.
            InitializeComponent();
        }
    }
}
