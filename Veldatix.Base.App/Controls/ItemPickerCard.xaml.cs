/*
 * Backs a StackLayout whose child views are declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemPickerCard : StackLayout
    {
        public ItemPickerCard()
        {
            // Builds the XAML-declared children; without this call the layout stays empty.
            InitializeComponent();
        }
    }
}
