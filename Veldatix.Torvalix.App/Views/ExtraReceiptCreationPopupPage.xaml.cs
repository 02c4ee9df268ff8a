/*
 * Code-behind for a popup page derived from PopupBasePage, with its XAML compiled at build time.
 */
using Veldatix.Base.App.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtraReceiptCreationPopupPage : PopupBasePage
    {
        public ExtraReceiptCreationPopupPage()
        {
            // Builds the XAML-defined content; named elements stay unset until this call returns.
            InitializeComponent();
        }
    }
}
