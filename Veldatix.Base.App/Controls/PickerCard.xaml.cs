/*
 * Code-behind for a StackLayout whose children come from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerCard : StackLayout
    {
        public PickerCard()
        {
            // Creates the views declared in the paired XAML; without this call the layout stays
            // empty.
            InitializeComponent();
        }
    }
}
