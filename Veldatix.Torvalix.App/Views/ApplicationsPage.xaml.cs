/*
 * Builds the page from its compiled XAML, then replaces the title with a fixed string when
 * AppDevice.IsTablet() returns true.
 */
using Veldatix.Base.App.Views;
using Veldatix.Torvalix.App.Service.Other;
using Xamarin.Forms.Xaml;


namespace Veldatix.Torvalix.App.Views

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplicationsPage : AppearanceAwareContentPage
    {
        public ApplicationsPage()
        {
            // Runs first so that any Title set in the XAML is overwritten by the tablet title
            // below.
            InitializeComponent();

            if (AppDevice.IsTablet())
            {
                Title = "Default";
            }
        }
    }
}
