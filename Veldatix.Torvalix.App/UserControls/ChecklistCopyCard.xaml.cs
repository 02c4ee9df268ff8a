/*
 * Grid-based card whose layout comes from XAML, compiled ahead of time and built on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistCopyCard : Grid
    {
        public ChecklistCopyCard()
        {
            // Creates the XAML-defined children, which don't exist before this call.
            InitializeComponent();
        }
    }
}
