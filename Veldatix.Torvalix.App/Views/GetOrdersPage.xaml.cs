/*
 * Code-behind for an XAML-compiled page derived from AppearanceAwareContentPage; its constructor
 * only builds the markup-declared content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Veldatix.Base.App.Controls;
using Veldatix.Base.App.Images;
using Veldatix.Base.App.Views;
using Veldatix.Torvalix.App.UserControls;
using View = Xamarin.Forms.View;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetOrdersPage : AppearanceAwareContentPage
    {
        public GetOrdersPage()
        {
            // Generated from the XAML; until this runs, named elements are null and the page has
            // no content.
            InitializeComponent();
        }
    }
}
