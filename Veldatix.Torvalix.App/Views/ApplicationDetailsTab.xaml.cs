/*
 * Code-behind for a XAML page whose compiled markup builds its controls when constructed, on a
 * safe-area content page base.
 */
using Veldatix.Torvalix.App.Service;
using Prism.Navigation;
using Xamarin.Forms;
using Veldatix.Torvalix.App.Controls;
using Veldatix.Base.App.Views;
using Xamarin.Forms.Xaml;
using Veldatix.Torvalix.App.Service.Localization;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplicationDetailsTab : SafeAreaContentPage
    {
        public ApplicationDetailsTab()
        {
            // Creates the controls declared in XAML; named elements stay unset until this returns,
            // so setup code goes after it.
            InitializeComponent();
        }
    }
}
