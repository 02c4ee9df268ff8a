/*
 * Code-behind for a XAML-compiled page whose constructor loads its markup via InitializeComponent.
 */
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomsPage : EventAwareContentPage
    {
        public RoomsPage()
        {
            InitializeComponent();
        }
    }
}
