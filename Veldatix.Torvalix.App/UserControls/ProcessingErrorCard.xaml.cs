/*
 * Grid-based user control whose children come from its XAML, compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcessingErrorCard : Xamarin.Forms.Grid
    {
        public ProcessingErrorCard()
        {
            // Builds the children declared in XAML; without this call the grid stays empty.
            InitializeComponent();
        }
    }
}
