/*
 * Code-behind of a tabbed page whose constructor only loads its compiled XAML.
 */
using Veldatix.Base.App.Controls;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IssuesTabbedPage : ExtendedTabbedPage
    {
        public IssuesTabbedPage()
        {
            InitializeComponent();
        }
    }
}
