/*
 * Resource dictionary compiled from its XAML at build time, filled with that markup's resources
 * when constructed.
 */
using Veldatix.Base.App.Behaviors;
using Veldatix.Torvalix.App.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExampleTheme : ResourceDictionary
    {
        public ExampleTheme()
        {
            // Loads the XAML-declared entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
