/*
 * Code-behind for a build-time-compiled XAML page that adds no logic beyond loading its markup.
 */
using Veldatix.Base.App.Views;
using System.CodeDom.Compiler;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettlementLinesPage : SafeAreaContentPage
    {
        public SettlementLinesPage()
        {
            // Builds the controls declared in the XAML, so named elements stay null until this
            // call returns.
            InitializeComponent();
        }
    }
}
