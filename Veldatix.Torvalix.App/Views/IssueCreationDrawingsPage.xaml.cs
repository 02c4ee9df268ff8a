/*
 * Code-behind for a compiled XAML page whose constructor only loads its markup.
 */
using Xamarin.Forms.Xaml;
using Veldatix.Base.App.Views;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IssueCreationDrawingsPage : SafeAreaContentPage
    {
        public IssueCreationDrawingsPage()
        {
            // Builds the elements declared in XAML, which stay unset until this call runs.
            InitializeComponent();
        }
        
    }
}
