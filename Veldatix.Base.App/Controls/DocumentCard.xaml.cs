/*
 * Grid-based card control whose layout comes from compiled XAML and which is hidden from
 * design-time tools.
 */
using System.ComponentModel;
using Veldatix.Base.App.Service.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Controls
{
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentCard : Grid
    {
        public DocumentCard()
        {
            // Builds the children declared in the XAML; without this call the card shows nothing.
            InitializeComponent();
        }
    }
}
