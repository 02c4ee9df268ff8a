/*
 * Code-behind for a build-time compiled XAML page based on SafeAreaContentPage; constructing it
 * loads the page's markup.
 */
using Veldatix.Base.App.Views;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views {
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IssueDetailsTab : SafeAreaContentPage {

        public IssueDetailsTab() {
            // Builds the controls declared in the paired XAML; without this call the page stays
            // empty.
            this.InitializeComponent();
        }
    }
}
