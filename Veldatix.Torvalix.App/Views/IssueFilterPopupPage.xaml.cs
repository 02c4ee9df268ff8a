/*
 * Code-behind for a popup page whose layout comes from compiled XAML, built in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IssueFilterPopupPage : PopupBasePage
    {
        public IssueFilterPopupPage()
        {
            // Controls declared in the XAML exist only after this call.
            InitializeComponent();
        }
    }
}
