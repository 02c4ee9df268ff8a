/*
 * Builds the issue details tabbed page, turns off swipe paging between tabs on Android, and adds a
 * checklists tab only when the feature controller reports checklists as available.
 */
using Veldatix.Torvalix.App.Service.Localization;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

using Veldatix.Base.App.Controls;
using Veldatix.Torvalix.App.Service.FeatureToggles;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IssueDetailsTabbedPage : ExtendedTabbedPage
    {
        public IssueDetailsTabbedPage(IAppFeatureController appFeatureController)
        {
            InitializeComponent();
            On<Android>().SetIsSwipePagingEnabled(false);

            if (appFeatureController.IsChecklistsAvailable())
            {
                addChecklistsTab();
            }
        }

        private void addChecklistsTab()
        {
            var checklistCopiesTab = new ChecklistCopiesTab();
            // Binds the tab's BindingContext to the ChecklistCopiesTabViewModel path, so the tab
            // takes that view model from the page's context.
            checklistCopiesTab.SetBinding(BindingContextProperty, "ChecklistCopiesTabViewModel");
            checklistCopiesTab.IconImageSource = "checklists.png";
            // The tab is added after the XAML-defined children, so it shows as the last tab.
            Children.Add(checklistCopiesTab);
        }
    }
}
