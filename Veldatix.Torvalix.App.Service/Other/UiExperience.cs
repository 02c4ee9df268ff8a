/*
 * Defines a fixed, named set of UiExperience instances, one for each page and popup, exposed as
 * public static fields. The constructor is private, so no other code can create new instances. It
 * takes a CallerMemberName parameter, and in a field initializer the compiler fills that parameter
 * with the field's own name. Each instance therefore passes its identifier, such as "PlotsPage",
 * to UiExperienceBase without any string literal in this code. Renaming a field changes the name
 * that its instance carries.
 */
using Veldatix.Base.App.Service.Other;
using System.Runtime.CompilerServices;

namespace Veldatix.Torvalix.App.Service.Other
{

    /// <summary>
    /// Derives from UiExperienceBase and adds only the named instances plus the private constructor
    /// that feeds each field's name to the base.
    /// </summary>
    public class UiExperience : UiExperienceBase
    {

        /* pages */
        public static UiExperience ProjectsPage = new UiExperience();
        /// <summary>
        /// Built with no argument, so the compiler supplies "ProjectLandingPage" as the name passed
        /// to the base constructor.
        /// </summary>
        public static UiExperience ProjectLandingPage = new UiExperience();
        public static UiExperience ProjectDetailsPage = new UiExperience();

        public static UiExperience ElementsPage = new UiExperience();
        public static UiExperience ProjectDocumentsPage = new UiExperience();

        public static UiExperience PlotsPage = new UiExperience();
        public static UiExperience PlotDocumentsPage = new UiExperience();
        public static UiExperience PlotCommentsPage = new UiExperience();
        public static UiExperience PlotFilterPopupPage = new UiExperience();

        public static UiExperience ElementDetailsPage = new UiExperience();
        public static UiExperience PlotDetailsPage = new UiExperience();

        public static UiExperience DeliveriesPage = new UiExperience();
        public static UiExperience DeliveryDetailsPage = new UiExperience();

        /// <summary>
        /// All of these static initializers run in textual order during the type's static
        /// initialization, before any of these fields is first read.
        /// </summary>
        public static UiExperience ChecklistCopiesPage = new UiExperience();
        public static UiExperience ChecklistCopyLinesPage = new UiExperience();
        public static UiExperience ChecklistCopyLinesDetailsPage = new UiExperience();
        public static UiExperience ChecklistCopyCreationPopupPage = new UiExperience();
        public static UiExperience ChecklistCopyLineDocumentsPage = new UiExperience();
        public static UiExperience ChecklistCopyLineCommentsPage = new UiExperience();
        public static UiExperience ChecklistCopyFilterPopupPage = new UiExperience();

        /// <summary>
        /// Issue pages follow the same rule: the field name is the only thing that tells one
        /// instance's name from another's.
        /// </summary>
        public static UiExperience IssuesPage = new UiExperience();
        public static UiExperience IssueDetailsPage = new UiExperience();
        public static UiExperience IssueDrawingDetailsPage = new UiExperience();
        public static UiExperience IssueCreationDetailsPage = new UiExperience();
        public static UiExperience IssueCreationDrawingsPage = new UiExperience();
        public static UiExperience IssueCreationPinpointPage = new UiExperience();
        public static UiExperience IssueCreationPhotosPage = new UiExperience();
        public static UiExperience IssueFilterPopupPage = new UiExperience();

        public static UiExperience RoomsPage = new UiExperience();
        public static UiExperience SettlementLinesPage = new UiExperience();
        public static UiExperience SettlementLineDocumentsPage = new UiExperience();
        public static UiExperience SettlementLineCommentsPage = new UiExperience();

        public static UiExperience ExtensionLinesPage = new UiExperience();
        public static UiExperience ExtensionLineDocumentsPage = new UiExperience();
        public static UiExperience ExtensionLineCommentsPage = new UiExperience();

        public static UiExperience ApplicationsPage = new UiExperience();
        public static UiExperience ApplicationDetailsPage = new UiExperience();
        public static UiExperience ApplicationLineDetailsPage = new UiExperience();
        public static UiExperience ApplicationFilterPopupPage = new UiExperience();

        public static UiExperience ExtraReceiptCreationPopupPage = new UiExperience();

        public static UiExperience PurchaseOrdersPage = new UiExperience();
        public static UiExperience PurchaseLinesPage = new UiExperience();
        public static UiExperience VendorsPage = new UiExperience();

        public static UiExperience GetOrdersPage = new UiExperience();
        public static UiExperience GetOrderDetailsPage = new UiExperience();
        public static UiExperience GetOrderLineCreationPopupPage = new UiExperience();
        public static UiExperience GetOrderFilterPopupPage = new UiExperience();

        public static UiExperience SignaturePage = new UiExperience();
        public static UiExperience ChecklistCopySignaturePage = new UiExperience();
        public static UiExperience DeliverySignaturePage = new UiExperience();

        public static UiExperience DetailedDescriptionPopupPage = new UiExperience();
        public static UiExperience SolutionPopupPage = new UiExperience();

        /* popups */
        public static UiExperience PlotsPickerPopup = new UiExperience();
        /// <summary>
        /// ElementsPickerPopup and ElementPickerPopup are separate instances whose names differ by
        /// one letter, because each takes its own field name.
        /// </summary>
        public static UiExperience ElementsPickerPopup = new UiExperience();
        public static UiExperience ProjectsPickerPopup = new UiExperience();
        public static UiExperience ElementPickerPopup = new UiExperience();
        public static UiExperience IssueTypePickerPopup = new UiExperience();
        public static UiExperience ResponsiblePersonPickerPopup = new UiExperience();
        public static UiExperience SettlementQuantitiesPickerPopup = new UiExperience();
        public static UiExperience ExtensionsPickerPopup = new UiExperience();
        public static UiExperience CostObjectPickerPopup = new UiExperience();
        public static UiExperience VendorPickerPopup = new UiExperience();
        public static UiExperience UnitOfMeasurePickerPopup = new UiExperience();
        public static UiExperience ChecklistPickerPopup = new UiExperience();

        /// <summary>
        /// Although it is grouped with the popups and ends in PopupPage, it is built the same way
        /// as the page entries, and its name is exactly "DocumentFilterPopupPage".
        /// </summary>
        public static UiExperience DocumentFilterPopupPage = new UiExperience();

        public static UiExperience ProcessingErrorDetailsPage = new UiExperience();

        /// <summary>
        /// The base receives "EntryDialog" as the name for this instance.
        /// </summary>
        public static UiExperience EntryDialog = new UiExperience();
        
        /// <summary>
        /// The caller name is filled in only when the argument is left out, and every field above
        /// leaves it out; null is the default if no caller name is supplied.
        /// </summary>
        private UiExperience([CallerMemberName] string name = null) : base(name)
        { }

    }

}
