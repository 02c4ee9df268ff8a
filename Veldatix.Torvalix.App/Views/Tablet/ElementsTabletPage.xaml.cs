/*
 * Code-behind that builds a flyout page entirely from its build-time compiled XAML markup.
 */
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views.Tablet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElementsTabletPage : Xamarin.Forms.FlyoutPage
    {
        public ElementsTabletPage()
        {
            this.InitializeComponent();
        }
    }
}
