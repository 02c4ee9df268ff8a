/*
 * Fills the plot details tabbed page with tabs when an AddPlotTabsRequest event arrives through
 * the Prism event aggregator. The constructor subscribes the handler, and the event's bool payload
 * picks one of two tab sets. Feature toggles decide which optional tabs appear. Each tab binds its
 * context to a named property of the page's own view model. A flag makes any later request do
 * nothing, so tabs are never added twice.
 */
using Veldatix.Base.App.Controls;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Torvalix.App.Service.Localization;
using Prism.Events;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlotDetailsTabbedPage : ExtendedTabbedPage
    {
        /// <summary>
        /// Used only to subscribe to AddPlotTabsRequest.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Feature toggles are read only while the tabs are built, so later toggle changes do not
        /// alter the tabs already added.
        /// </summary>
        private readonly IAppFeatureController _appFeatureController;
        /// <summary>
        /// Supplies the localized titles for the documents and comments tabs.
        /// </summary>
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;


        /// <summary>
        /// Set only after a full tab set is added, which makes addPlotTabs a no-op from then on.
        /// </summary>
        private bool _areTabsAdded;
        /// <summary>
        /// Keeps subscribeToEvents from registering the same handler more than once.
        /// </summary>
        private bool _isSubscribedToEvents;

        public PlotDetailsTabbedPage(IEventAggregator eventAggregator, IAppFeatureController appFeatureController)
        {
            // The XAML content is built before subscribing, so no tab can be added before the page
            // is initialised.
            InitializeComponent();

            _eventAggregator = eventAggregator;
            _appFeatureController = appFeatureController;

            // Until an AddPlotTabsRequest is published, the page holds no tabs beyond those
            // declared in XAML.
            subscribeToEvents();
        }

        /// <summary>
        /// Call order sets tab order: for the standard set with only issues enabled, the page gets
        /// Documents then Issues. For the maintenance set with every toggle on, it gets Checklists,
        /// Issues, Rooms, Extension lines, More.
        /// </summary>
        private void addPlotTabs(bool maintenanceAndRenovationProject)
        {
            if (_areTabsAdded)
            {
                return;
            }
            if (!maintenanceAndRenovationProject)
            {
                // Documents is the one tab that is always present in the standard set.
                addDocumentsTab();
                // One comments tab is added if either settlement quantities or extensions is
                // enabled.
                if (_appFeatureController.IsSettlementQuantitiesAvailable() || _appFeatureController.IsExtensionsAvailable())
                {
                    addCommentsTab();
                }
                if (_appFeatureController.IsChecklistsAvailable())
                {
                    addChecklistsTab();
                }

                if (_appFeatureController.IsIssuesAvailable())
                {
                    addIssuesTab();
                }
            }
            else
            {
                if (_appFeatureController.IsChecklistsAvailable())
                {
                    addChecklistsTab();
                }
                if (_appFeatureController.IsIssuesAvailable())
                {
                    addIssuesTab();
                }
                if (_appFeatureController.IsSettlementQuantitiesAvailable())
                {
                    addRoomsTab();
                }
                if (_appFeatureController.IsExtensionsAvailable())
                {
                    addExtensionLinesTab();
                }
                // In the maintenance set, More is always present and always last.
                addMoreTab();
            }
            _areTabsAdded = true;
        }

        private void addDocumentsTab()
        {
            var tab = new PlotDocumentsTab();
            // The binding has no source, so the path resolves against the tabbed page's inherited
            // BindingContext.
            tab.SetBinding(BindingContextProperty, new Binding("PlotDocumentsTabViewModel"));

            // The cast reads Documents through the base library's EmbeddedResources type. If the
            // app's type hides a member of that name, the base member is still used.
            tab.Title = ((Veldatix.Base.App.Service.Localization.EmbeddedResources)_res).Documents;
            tab.IconImageSource = "documents.png";

            Children.Add(tab);
        }

        private void addCommentsTab()
        {
            var tab = new PlotCommentsTab();
            tab.SetBinding(BindingContextProperty, new Binding("PlotCommentsTabViewModel"));

            tab.Title = _res.Comments;
            tab.IconImageSource = "comments.png";

            Children.Add(tab);
        }

        private void addChecklistsTab()
        {
            // Unlike the documents and comments tabs, this tab and the ones below get no Title
            // here.
            ChecklistCopiesTab tab = new ChecklistCopiesTab();
            tab.SetBinding(BindingContextProperty, new Binding("ChecklistCopiesTabViewModel"));

            tab.IconImageSource = "checklists.png";

            Children.Add(tab);
        }

        private void addIssuesTab()
        {
            IssuesTab tab = new IssuesTab();
            tab.SetBinding(BindingContextProperty, new Binding("IssuesTabViewModel"));

            tab.IconImageSource = "issues.png";
            Children.Add(tab);
        }

        private void addRoomsTab()
        {
            RoomsTab tab = new RoomsTab();
            tab.SetBinding(BindingContextProperty, new Binding("RoomsTabViewModel"));

            tab.IconImageSource = "SettlementLines.png";
            Children.Add(tab);
        }

        private void addExtensionLinesTab()
        {
            ExtensionLinesTab tab = new ExtensionLinesTab();
            tab.SetBinding(BindingContextProperty, new Binding("ExtensionLinesTabViewModel"));

            tab.IconImageSource = "ExtensionLines.png";
            Children.Add(tab);
        }

        private void addMoreTab()
        {
            MoreTab tab = new MoreTab();
            tab.SetBinding(BindingContextProperty, new Binding("MoreTabViewModel"));

            tab.IconImageSource = "More.png";
            Children.Add(tab);
        }

        private void subscribeToEvents()
        {
            if (_isSubscribedToEvents)
            {
                return;
            }
            // Because addPlotTabs takes a bool, the event's payload is that bool, which chooses
            // the maintenance-and-renovation tab set.
            _eventAggregator.GetEvent<AddPlotTabsRequest>().Subscribe(addPlotTabs);
            _isSubscribedToEvents = true;
        }
    }
}
