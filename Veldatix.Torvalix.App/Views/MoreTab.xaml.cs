/*
 * Page whose layout comes from compiled XAML; constructing it only loads that markup.
 */
using Veldatix.Base.App.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoreTab: SafeAreaContentPage
    {
        public MoreTab()
        {
            // Builds the XAML-declared elements; named element fields stay null until this runs.
            InitializeComponent();
        }
    }
}
