/*
 * Binds each screen key of the app to a page type and its view model, and registers one dialog by
 * name, all inside RegisterAppNavTypes. The constructor hands the Prism container registry to the
 * base registrar and also keeps it here, because the dialog is registered on the registry directly
 * rather than through the base helper. Registration runs in two stages: a block of pairs that is
 * the same on every device, then a branch on AppDevice.IsTablet that binds seven keys to tablet or
 * phone page types. The using aliases fix which namespace each of those page names refers to in
 * this file.
 */
using Veldatix.Base.App.Service.Other;
using Veldatix.Torvalix.App.Pickers;
using Prism.Ioc;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Torvalix.App.ViewModel.Pickers;
using Veldatix.Torvalix.App.Views;
using Veldatix.Torvalix.App.Views.Tablet;
using Xamarin.Forms;
using ApplicationLineDetailsTabbedPage = Veldatix.Torvalix.App.Views.ApplicationLineDetailsTabbedPage;
using ElementsPickerPopupPage = Veldatix.Torvalix.App.Pickers.ElementsPickerPopupPage;
using IssueCreationDrawingsPage = Veldatix.Torvalix.App.Views.IssueCreationDrawingsPage;
using IssueCreationPhotosPage = Veldatix.Torvalix.App.Views.IssueCreationPhotosPage;
using IssueCreationPinpointPage = Veldatix.Torvalix.App.Views.IssueCreationPinpointPage;
using PlotDetailsTabbedPage = Veldatix.Torvalix.App.Views.PlotDetailsTabbedPage;
using ProjectsPickerPopupPage = Veldatix.Torvalix.App.Pickers.ProjectsPickerPopupPage;

namespace Veldatix.Torvalix.App.Bootstrappers
{
    /// <summary>
    /// App-specific registrar; it overrides RegisterAppNavTypes of the base registrar and calls the
    /// base's RegisterTypeForNavigation for every page pair.
    /// </summary>
    public class NavigationTypesRegistrar : Base.App.Bootstrappers.NavigationTypesRegistrar
    {
        /// <summary>
        /// The same registry instance that the base constructor receives, kept because
        /// RegisterDialog is called on it directly in RegisterAppNavTypes.
        /// </summary>
        private readonly IContainerRegistry _container;

        /// <summary>
        /// Both the base class and the field get one registry, so page pairs and the dialog end up
        /// in the same container.
        /// </summary>
        public NavigationTypesRegistrar(IContainerRegistry container) : base(container)
        {
            _container = container;
        }

        /// <summary>
        /// Shared pairs are registered first and device-specific pairs last. The tablet check runs
        /// during this call, so the layout chosen is fixed for whatever this call registers.
        /// </summary>
        public override void RegisterAppNavTypes()
        {
            
            // The settings key comes from the base UiExperienceBase type itself, so it needs no
            // conversion; here it is bound to the app's own TorvalixAppSettingsPage and its view
            // model.
            RegisterTypeForNavigation<TorvalixAppSettingsPage, TorvalixAppSettingsPageViewModel>(Base.App.Service.Other.UiExperienceBase.AppSettings);
            
            // From here on every key is a member of the app's UiExperience type, explicitly cast
            // to UiExperienceBase, the type AppSettings already has. This lets app keys go through
            // the same base method as base keys.
            RegisterTypeForNavigation<ProcessingErrorDetailsPage, ProcessingErrorDetailsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ProcessingErrorDetailsPage);
           
            // Project screens: list, details and documents, each with its own key.
            RegisterTypeForNavigation<ProjectsPage, ProjectsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ProjectsPage);
            RegisterTypeForNavigation<ProjectDetailsPage, ProjectDetailsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ProjectDetailsPage);
            RegisterTypeForNavigation<ProjectDocumentsPage, ProjectDocumentsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ProjectDocumentsPage);

            // Key names need not match page class names: ElementDetailsPage is bound to
            // ElementDetailsTabbedPagePage here, and PlotDetailsPage and DeliveryDetailsPage are
            // bound to tabbed pages the same way.
            RegisterTypeForNavigation<ElementDetailsTabbedPagePage, ElementDetailsTabbedPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ElementDetailsPage);
            RegisterTypeForNavigation<PlotDetailsTabbedPage, PlotDetailsTabbedPageViewModel>((UiExperienceBase)Service.Other.UiExperience.PlotDetailsPage);
            RegisterTypeForNavigation<PlotDocumentsPage, PlotDocumentsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.PlotDocumentsPage);
            RegisterTypeForNavigation<PlotCommentsPage, PlotCommentsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.PlotCommentsPage);
            
            
            // The Views qualifier fixes which DeliveryDetailsTabbedPage type is bound, as the
            // aliases at the top do for other pages.
            RegisterTypeForNavigation<Views.DeliveryDetailsTabbedPage, DeliveryDetailsTabbedPageViewModel>((UiExperienceBase)Service.Other.UiExperience.DeliveryDetailsPage);

            // Checklist copy screens: list, creation popup, line details, line comments and line
            // documents, one key each.
            RegisterTypeForNavigation<ChecklistCopiesPage, ChecklistCopiesPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ChecklistCopiesPage);
            RegisterTypeForNavigation<ChecklistCopyCreationPopupPage, ChecklistCopyCreationPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ChecklistCopyCreationPopupPage);
            RegisterTypeForNavigation<ChecklistCopyLinesDetailsPage, ChecklistCopyLinesDetailsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ChecklistCopyLinesDetailsPage);
            RegisterTypeForNavigation<ChecklistCopyLineCommentsPage, ChecklistCopyLineCommentsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ChecklistCopyLineCommentsPage);
            RegisterTypeForNavigation<ChecklistCopyLineDocumentsPage, ChecklistCopyLineDocumentsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ChecklistCopyLineDocumentsPage);
            
            RegisterTypeForNavigation<ChecklistCopyFilterPopupPage, ChecklistCopyFilterPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ChecklistCopyFilterPopupPage);
            
            // Issues list and issue details are both tabbed pages under keys without the Tabbed
            // suffix.
            RegisterTypeForNavigation<IssuesTabbedPage, IssuesTabbedPageViewModel>((UiExperienceBase)Service.Other.UiExperience.IssuesPage);
            RegisterTypeForNavigation<IssueDetailsTabbedPage, IssueDetailsTabbedPageViewModel>((UiExperienceBase)Service.Other.UiExperience.IssueDetailsPage);
            
            RegisterTypeForNavigation<IssueFilterPopupPage, IssueFilterPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.IssueFilterPopupPage);
            
            RegisterTypeForNavigation<IssueDrawingDetailsPage, IssueDrawingDetailsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.IssueDrawingDetailsPage);
            
            // Each of the four issue-creation steps has its own key. The drawings, pinpoint and
            // photos page names resolve through the aliases to the Views namespace.
            RegisterTypeForNavigation<IssueCreationDetailsPage, IssueCreationDetailsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.IssueCreationDetailsPage);
            RegisterTypeForNavigation<IssueCreationDrawingsPage, IssueCreationDrawingsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.IssueCreationDrawingsPage);
            RegisterTypeForNavigation<IssueCreationPinpointPage, IssueCreationPinpointPageViewModel>((UiExperienceBase)Service.Other.UiExperience.IssueCreationPinpointPage);
            RegisterTypeForNavigation<IssueCreationPhotosPage, IssueCreationPhotosPageViewModel>((UiExperienceBase)Service.Other.UiExperience.IssueCreationPhotosPage);
            
            // The keys here are DetailedDescriptionPopupPage and SolutionPopupPage, not the page
            // class names, so navigation must use those key names.
            RegisterTypeForNavigation<IssueDetailedDescriptionEditorPopupPage, IssueDetailedDescriptionEditorPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.DetailedDescriptionPopupPage);
            RegisterTypeForNavigation<IssueSolutionEditorPopupPage, IssueSolutionEditorPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.SolutionPopupPage);
            // The dialog is registered under the string form of UiExperience.EntryDialog, not
            // under a cast key, so any code that opens it must pass that same string. Only the
            // view type is given here.
            _container.RegisterDialog<EntryDialog>(Service.Other.UiExperience.EntryDialog.ToString());

            // Rooms list page, registered for every device.
            RegisterTypeForNavigation<RoomsPage, RoomsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.RoomsPage);

            // Settlement lines use the same layout as extension lines below: a list page plus
            // separate comment and document pages, one key each.
            RegisterTypeForNavigation<SettlementLinesPage, SettlementLinesPageViewModel>((UiExperienceBase)Service.Other.UiExperience.SettlementLinesPage);
            RegisterTypeForNavigation<SettlementLineCommentsPage, SettlementLineCommentsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.SettlementLineCommentsPage);
            RegisterTypeForNavigation<SettlementLineDocumentsPage, SettlementLineDocumentsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.SettlementLineDocumentsPage);

            RegisterTypeForNavigation<ExtensionLinesPage, ExtensionLinesPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ExtensionLinesPage);
            RegisterTypeForNavigation<ExtensionLineDocumentsPage, ExtensionLineDocumentsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ExtensionLineDocumentsPage);
            RegisterTypeForNavigation<ExtensionLineCommentsPage, ExtensionLineCommentsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ExtensionLineCommentsPage);

            // Application screens: details and line details as tabbed pages, plus a filter popup
            // and an extra-receipt creation popup.
            RegisterTypeForNavigation<ApplicationDetailsTabbedPage, ApplicationDetailsTabbedPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ApplicationDetailsPage);
            RegisterTypeForNavigation<ApplicationLineDetailsTabbedPage, ApplicationLineDetailsTabbedPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ApplicationLineDetailsPage);
            RegisterTypeForNavigation<ApplicationFilterPopupPage, ApplicationFilterPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ApplicationFilterPopupPage);
            RegisterTypeForNavigation<ExtraReceiptCreationPopupPage, ExtraReceiptCreationPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ExtraReceiptCreationPopupPage);
            
            // Purchase lines and vendors pages; the purchase orders list itself is registered in
            // the device branch.
            RegisterTypeForNavigation<PurchaseLinesPage, PurchaseLinesPageViewModel>((UiExperienceBase)Service.Other.UiExperience.PurchaseLinesPage);
            RegisterTypeForNavigation<VendorsPage, VendorsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.VendorsPage);

            // Get-order details, line creation and filter popup are shared. The get-orders list is
            // registered in the device branch.
            RegisterTypeForNavigation<GetOrderDetailsTabbedPage, GetOrderDetailsTabbedPageViewModel>((UiExperienceBase)Service.Other.UiExperience.GetOrderDetailsPage);
            RegisterTypeForNavigation<GetOrderLineCreationPopupPage, GetOrderLineCreationPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.GetOrderLineCreationPopupPage);
            
            RegisterTypeForNavigation<GetOrderFilterPopupPage, GetOrderFilterPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.GetOrderFilterPopupPage);
            
            // Three signature pages, each with its own key and view model: a general one and ones
            // for checklist copies and deliveries.
            RegisterTypeForNavigation<SignaturePage, SignaturePageViewModel>((UiExperienceBase)Service.Other.UiExperience.SignaturePage);
            RegisterTypeForNavigation<ChecklistCopySignaturePage, ChecklistCopySignaturePageViewModel>((UiExperienceBase)Service.Other.UiExperience.ChecklistCopySignaturePage);
            RegisterTypeForNavigation<DeliverySignaturePage, DeliverySignaturePageViewModel>((UiExperienceBase)Service.Other.UiExperience.DeliverySignaturePage);

            // Picker popups. Each pairing is set by the two type arguments, not by matching names:
            // IssueTypePickerPopupPage is paired with IssueTypePopupPageViewModel.
            RegisterTypeForNavigation<PlotsPickerPopupPage, PlotsPickerPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.PlotsPickerPopup);
            RegisterTypeForNavigation<ElementsPickerPopupPage, ElementsPickerPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ElementsPickerPopup);
            RegisterTypeForNavigation<ProjectsPickerPopupPage, ProjectsPickerPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ProjectsPickerPopup);
            RegisterTypeForNavigation<IssueTypePickerPopupPage, IssueTypePopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.IssueTypePickerPopup);
            RegisterTypeForNavigation<ResponsiblePersonPickerPopupPage, ResponsiblePersonPickerPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ResponsiblePersonPickerPopup);
            RegisterTypeForNavigation<SettlementQuantitiesPickerPopupPage, SettlementQuantitiesPickerPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.SettlementQuantitiesPickerPopup);
            RegisterTypeForNavigation<ExtensionsPickerPopupPage, ExtensionsPickerPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ExtensionsPickerPopup);

            // The plot filter popup sits among the pickers but has its own filter key; the
            // remaining entries here are further picker popups.
            RegisterTypeForNavigation<PlotFilterPopupPage, PlotFilterPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.PlotFilterPopupPage);
            RegisterTypeForNavigation<CostObjectPickerPopupPage, CostObjectPickerPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.CostObjectPickerPopup);
            RegisterTypeForNavigation<VendorPickerPopupPage, VendorPickerPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.VendorPickerPopup);
            RegisterTypeForNavigation<UnitOfMeasurePickerPopupPage, UnitOfMeasurePickerPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.UnitOfMeasurePickerPopup);
            RegisterTypeForNavigation<ChecklistPickerPopupPage, ChecklistPickerPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ChecklistPickerPopup);
            
            // Last of the shared registrations; every pair above is registered whatever the
            // device.
            RegisterTypeForNavigation<DocumentFilterPopupPage, DocumentFilterPopupPageViewModel>((UiExperienceBase)Service.Other.UiExperience.DocumentFilterPopupPage);

            
            // The seven keys from ProjectLandingPage to GetOrdersPage appear in both branches with
            // the same view models; only the page type differs. Code that navigates by these keys
            // therefore does not depend on the device. Exactly one branch runs, so each of these
            // keys is registered once per call.
            if (AppDevice.IsTablet())
            {
                //Tablet
                RegisterTypeForNavigation<ProjectLandingTabletPage, ProjectLandingPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ProjectLandingPage);
                
                // Tablet page types, paired with the same view models the phone branch uses.
                RegisterTypeForNavigation<ElementsTabletPage, ElementsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ElementsPage);
                RegisterTypeForNavigation<PlotsTabletPage, PlotsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.PlotsPage);
                RegisterTypeForNavigation<DeliveriesTabletPage, DeliveriesPageViewModel>((UiExperienceBase)Service.Other.UiExperience.DeliveriesPage);
                RegisterTypeForNavigation<ChecklistCopyLinesTabletPage, ChecklistCopyLinesPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ChecklistCopyLinesPage);
                RegisterTypeForNavigation<ApplicationsTabletPage, ApplicationsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ApplicationsPage);
                RegisterTypeForNavigation<PurchaseOrdersTabletPage, PurchaseOrdersPageViewModel>((UiExperienceBase)Service.Other.UiExperience.PurchaseOrdersPage);
                RegisterTypeForNavigation<GetOrdersTabletPage, GetOrdersPageViewModel>((UiExperienceBase)Service.Other.UiExperience.GetOrdersPage);
            }
            else
            {
                //Telefon
                RegisterTypeForNavigation<ProjectLandingPage, ProjectLandingPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ProjectLandingPage);
                
                // Same keys and view models as the tablet branch. For example, the ElementsPage
                // key gets ElementsPage here and ElementsTabletPage on a tablet.
                RegisterTypeForNavigation<ElementsPage, ElementsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ElementsPage);
                RegisterTypeForNavigation<PlotsPage, PlotsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.PlotsPage);
                RegisterTypeForNavigation<DeliveriesPage, DeliveriesPageViewModel>((UiExperienceBase)Service.Other.UiExperience.DeliveriesPage);
                RegisterTypeForNavigation<ChecklistCopyLinesPage, ChecklistCopyLinesPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ChecklistCopyLinesPage);
                RegisterTypeForNavigation<ApplicationsPage, ApplicationsPageViewModel>((UiExperienceBase)Service.Other.UiExperience.ApplicationsPage);
                RegisterTypeForNavigation<PurchaseOrdersPage, PurchaseOrdersPageViewModel>((UiExperienceBase)Service.Other.UiExperience.PurchaseOrdersPage);
                RegisterTypeForNavigation<GetOrdersPage, GetOrdersPageViewModel>((UiExperienceBase)Service.Other.UiExperience.GetOrdersPage);
            }
        }
    }
}
