/*
 * Code-behind for a compiled XAML flyout page that adds no behavior beyond building its markup.
 */
using Prism.Ioc;
using Veldatix.Torvalix.App.ViewModel;
using Xamarin.Forms.Xaml;


namespace Veldatix.Torvalix.App.Views.Tablet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistCopyLinesTabletPage : Xamarin.Forms.FlyoutPage
    {
        public ChecklistCopyLinesTabletPage()
        {
            // Creates the controls declared in the XAML.
            this.InitializeComponent();
        }
    }
}
