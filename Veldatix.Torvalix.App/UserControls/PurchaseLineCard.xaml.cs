/*
 * Code-behind for a Grid card whose layout is defined entirely in compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Veldatix.Base.Shared;
using Veldatix.Torvalix.App.ViewModel;

namespace Veldatix.Torvalix.App.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseLineCard : Grid
    {
        public PurchaseLineCard()
        {
            // Loads the XAML children; named elements stay null before this call.
            InitializeComponent();
        }
    }
}
