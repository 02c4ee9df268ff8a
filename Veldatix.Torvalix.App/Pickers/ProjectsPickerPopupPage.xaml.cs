/*
 * Code-behind for a Xamarin.Forms popup page built on PickerPopupBasePage; it adds no behaviour
 * beyond loading its compiled XAML.
 */
using Veldatix.Base.App.Controls;
using Veldatix.Base.App.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Pickers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectsPickerPopupPage : PickerPopupBasePage
    {
        public ProjectsPickerPopupPage()
        {
            // Builds the controls declared in the page's XAML, so they exist before anything uses
            // the page.
            InitializeComponent();
        }
    }
}
