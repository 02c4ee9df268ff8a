/*
 * Popup picker page that only loads its compiled XAML and takes all other behaviour from
 * PickerPopupBasePage.
 */
namespace Veldatix.Base.App.Pickers
{
    using Veldatix.Base.App.Views;

    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnumsPickerPopupPage : PickerPopupBasePage
    {
        public EnumsPickerPopupPage()
        {
            // Creates the controls declared in the XAML; without this call the page shows none of
            // them.
            this.InitializeComponent();
        }
    }
}
