/*
 * Builds the tabbed element-details page, adding a checklist tab and an issue tab only when the
 * feature controller reports that feature available. Each added tab gets its view model by binding
 * to a named property of the page's binding context.
 */
using Veldatix.Base.App.Controls;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElementDetailsTabbedPagePage : ExtendedTabbedPage
    {
        public ElementDetailsTabbedPagePage(IAppFeatureController appFeatureController)
        {
            InitializeComponent();
            
            // The checks run in this order, so with both features on, the checklist tab comes
            // before the issue tab, after any tabs defined in XAML.
            if (appFeatureController.IsChecklistsAvailable())
            {
                addChecklistsTab();
            }
            if (appFeatureController.IsIssuesAvailable())
            {
                addIssuesTab();
            }
        }

        private void addChecklistsTab()
        {
            var checklistCopiesTab = new ChecklistCopiesTab();
            checklistCopiesTab.SetBinding(BindingContextProperty, "ChecklistCopiesTabViewModel");
            checklistCopiesTab.IconImageSource = "checklists.png";
            
            Children.Add(checklistCopiesTab);
        }
        
        private void addIssuesTab()
        {
            var issuesTab = new IssuesTab();
            issuesTab.SetBinding(BindingContextProperty, "IssuesTabViewModel");
            issuesTab.IconImageSource = "issues.png";
            
            Children.Add(issuesTab);
        }
    }
}
