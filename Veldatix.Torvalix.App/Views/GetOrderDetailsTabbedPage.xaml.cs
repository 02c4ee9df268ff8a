/*
 * Declares a tabbed page built from compiled XAML and a documents tab that adds nothing to its
 * base page.
 */
using Veldatix.Base.App.Controls;
using Veldatix.Torvalix.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;
using Veldatix.Torvalix.Shared.Model;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetOrderDetailsTabbedPage : ExtendedTabbedPage
    {
        public GetOrderDetailsTabbedPage()
        {
            // Loads the paired XAML markup; named elements stay null until it runs.
            InitializeComponent();
        }
    }

    public class GetOrderDocumentsTab : TorvalixDocumentsPage
    {
        public GetOrderDocumentsTab() : base()
        {
        }
    }
}
