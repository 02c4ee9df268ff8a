/*
 * Serves localized UI strings, with one read-only property per resource key that passes its own
 * name through Get. Get asks the resource manager chosen on first use: the one registered in the
 * Prism container, or else an EmbeddedResourceManager over AppResources. It uses base.Get when
 * that manager returns null, and turns to a plain ResourceManager over AppResources when the
 * lookup throws ResourceStringNotFoundException. EnumDictionary and TranslateExtension share the
 * lazily created static Instance, which is guarded by a lock. Both managers are created on first
 * use and kept in fields.
 */
using System.Reflection;
using System.Resources;
using Prism.Ioc;

namespace Veldatix.Torvalix.App.Service.Localization
{
    /// <summary>
    /// Derives from the base app's EmbeddedResources; Get, CurrentCultureInfo and
    /// PrismApplicationBase used below are inherited from it, as are texts not declared here, such
    /// as the Open that EnumDictionary reads.
    /// </summary>
    public class EmbeddedResources : Veldatix.Base.App.Service.Localization.EmbeddedResources, Veldatix.Base.App.Service.Localization.IResources
    {
        #region Properties

        /// <summary>
        /// Each key is the property's own name via nameof, so renaming a property changes the key
        /// it reads. Nothing is cached here: every read calls Get again and follows the culture
        /// current at that moment.
        /// </summary>
        public string GetProjects => Get(nameof(GetProjects));
        public string Projects => Get(nameof(Projects));
        public string Elements => Get(nameof(Elements));
        public string Plots => Get(nameof(Plots));
        public string ProjectInfo => Get(nameof(ProjectInfo));
        public string Backoffice => Get(nameof(Backoffice));
        public string Refresh => Get(nameof(Refresh));
        public string Element => Get(nameof(Element));
        public string Plot => Get(nameof(Plot));
        public string Project => Get(nameof(Project));
        public string Send => Get(nameof(Send));
        public string City => Get(nameof(City));
        /// <summary>
        /// The msg prefix is part of the key itself, because nameof copies the identifier
        /// unchanged; this property reads the key msgFinishedFetchingCommonData.
        /// </summary>
        public string msgFinishedFetchingCommonData => Get(nameof(msgFinishedFetchingCommonData));
        public string msgYouAreNotLoggedInPleaseDoSo => Get(nameof(msgYouAreNotLoggedInPleaseDoSo));
        public string msgDocumentsHaveBeenSent => Get(nameof(msgDocumentsHaveBeenSent));
        public string ChecklistLine => Get(nameof(ChecklistLine));
        public string NewVersion => Get(nameof(NewVersion));
        public string BaseChecklist => Get(nameof(BaseChecklist));
        public string NewChecklist => Get(nameof(NewChecklist));
        public string Date => Get(nameof(Date));
        public string Checklist => Get(nameof(Checklist));
        public string ProjectNo => Get(nameof(ProjectNo));
        public string msgChecklistHasBeenFinished => Get(nameof(msgChecklistHasBeenFinished));
        public string ChecklistLineComment => Get(nameof(ChecklistLineComment));
        public string Link => Get(nameof(Link));
        public string ChecklistLink => Get(nameof(ChecklistLink));
        public string Issues => Get(nameof(Issues));
        public string DetailedDescription => Get(nameof(DetailedDescription));
        public string IssueType => Get(nameof(IssueType));
        public string NewIssue => Get(nameof(NewIssue));
        public string ResponsiblePerson => Get(nameof(ResponsiblePerson));
        public string SolutionDescription => Get(nameof(SolutionDescription));
        public string SolutionDeadline => Get(nameof(SolutionDeadline));
        public string CreatedBy => Get(nameof(CreatedBy));
        public string CreatedOn => Get(nameof(CreatedOn));
        public string msgTypeYourCommentHere => Get(nameof(msgTypeYourCommentHere));
        public string Photo => Get(nameof(Photo));
        public string Camera => Get(nameof(Camera));
        public string Library => Get(nameof(Library));
        public string Issue => Get(nameof(Issue));
        public string Drawing => Get(nameof(Drawing));
        public string Pinpoint => Get(nameof(Pinpoint));
        public string Drawings => Get(nameof(Drawings));
        public string List => Get(nameof(List));
        public string Filter => Get(nameof(Filter));
        public string ShowIssuesFor => Get(nameof(ShowIssuesFor));
        public string Sorting => Get(nameof(Sorting));
        public string Finished => Get(nameof(Finished));
        public string OnHold => Get(nameof(OnHold));
        public string AllStatuses => Get(nameof(AllStatuses));
        public string AllIssues => Get(nameof(AllIssues));
        public string AllIssueTypes => Get(nameof(AllIssueTypes));
        public string MyIssues => Get(nameof(MyIssues));
        public string AllIssuesInThisProject => Get(nameof(AllIssuesInThisProject));
        public string ProjectOnly => Get(nameof(ProjectOnly));
        public string Deadline => Get(nameof(Deadline));
        public string Create => Get(nameof(Create));
        public string Apply => Get(nameof(Apply));
        public string Reset => Get(nameof(Reset));
        public string IssueComment => Get(nameof(IssueComment));
        public string msgPhotoIsAdded => Get(nameof(msgPhotoIsAdded));
        public string msgPhotoIsBeingProcessed => Get(nameof(msgPhotoIsBeingProcessed));
        public string msgPhotoIsCancelled => Get(nameof(msgPhotoIsCancelled));
        public string Photos => Get(nameof(Photos));
        public string AfterPhoto => Get(nameof(AfterPhoto));
        public string BeforePhoto => Get(nameof(BeforePhoto));
        public string msgDoYouWantToChangeThePinpoint => Get(nameof(msgDoYouWantToChangeThePinpoint));
        public string msgIssueCannotBeDeleted => Get(nameof(msgIssueCannotBeDeleted));
        public string Skip => Get(nameof(Skip));
        public string msgIssueHasBeenFinished => Get(nameof(msgIssueHasBeenFinished));
        public string msgPhotoIsMissing => Get(nameof(msgPhotoIsMissing));
        public string msgUnanswered => Get(nameof(msgUnanswered));
        public string msgDoYouWantToFinishTheChecklist => Get(nameof(msgDoYouWantToFinishTheChecklist));
        public string Local => Get(nameof(Local));
        public string AllChecklists => Get(nameof(AllChecklists));
        public string msgDoYouWantToFinishTheIssue => Get(nameof(msgDoYouWantToFinishTheIssue));
        public string msgAnswerIsRequiredFor => Get(nameof(msgAnswerIsRequiredFor));
        public string msgPhotoIsRequiredFor => Get(nameof(msgPhotoIsRequiredFor));
        public string Finish => Get(nameof(Finish));
        public string msgAllProjectDataIsSent => Get(nameof(msgAllProjectDataIsSent));
        public string LastSentOn => Get(nameof(LastSentOn));
        public string Checklists => Get(nameof(Checklists));
        public string LastRefreshedOn => Get(nameof(LastRefreshedOn));
        public string ThisLevelAndBelow => Get(nameof(ThisLevelAndBelow));
        public string ShowChecklistsFor => Get(nameof(ShowChecklistsFor));
        public string ThisLevelOnly => Get(nameof(ThisLevelOnly));
        public string Comment => Get(nameof(Comment));
        public string Comments => Get(nameof(Comments));
        public string InProgress => Get(nameof(InProgress));
        public string msgProjectIsNoLongerAvailable => Get(nameof(msgProjectIsNoLongerAvailable));
        public string Rooms => Get(nameof(Rooms));
        public string Recording => Get(nameof(Recording));
        public string PreRecordingQuantity => Get(nameof(PreRecordingQuantity));
        public string ProductionRecordingQuantity => Get(nameof(ProductionRecordingQuantity));
        public string RecordingQuantity => Get(nameof(RecordingQuantity));
        public string SettlementQuantity => Get(nameof(SettlementQuantity));
        public string MMRPhasePreRecording => Get(nameof(MMRPhasePreRecording));
        public string MMRPhaseProduction => Get(nameof(MMRPhaseProduction));
        public string MMRPhaseRecording => Get(nameof(MMRPhaseRecording));
        /// <summary>
        /// EnumDictionary maps the maintenance and renovation status values to these MMR texts
        /// instead of the shared Open and Finished texts.
        /// </summary>
        public string MMRStatusFinished => Get(nameof(MMRStatusFinished));
        public string MMRStatusOpen => Get(nameof(MMRStatusOpen));
        public string Phase => Get(nameof(Phase));
        public string AllPhases => Get(nameof(AllPhases));
        public string BlockNo => Get(nameof(BlockNo));
        public string HouseModel => Get(nameof(HouseModel));
        public string Extensions => Get(nameof(Extensions));
        public string msgProcessingError => Get(nameof(msgProcessingError));
        public string ProcessingErrors => Get(nameof(ProcessingErrors));
        /// <summary>
        /// The four info texts are separate keys numbered 1 to 4, and each is read on its own.
        /// </summary>
        public string ProcessingErrorInfo1 => Get(nameof(ProcessingErrorInfo1));
        public string ProcessingErrorInfo2 => Get(nameof(ProcessingErrorInfo2));
        public string ProcessingErrorInfo3 => Get(nameof(ProcessingErrorInfo3));
        public string ProcessingErrorInfo4 => Get(nameof(ProcessingErrorInfo4));
        public string Resolve => Get(nameof(Resolve));
        public string Extension => Get(nameof(Extension));
        public string Configuration => Get(nameof(Configuration));
        public string Instruction => Get(nameof(Instruction));
        public string Internal => Get(nameof(Internal));
        public string Sales => Get(nameof(Sales));
        public string Technical => Get(nameof(Technical));
        public string msgBaseChecklistIsNotLinkedToProjectNoChecklistIsCreated => Get(nameof(msgBaseChecklistIsNotLinkedToProjectNoChecklistIsCreated));
        public string More => Get(nameof(More));
        public string Signature => Get(nameof(Signature));
        public string Confirm => Get(nameof(Confirm));
        public string msgConfirmDelete => Get(nameof(msgConfirmDelete));
        public string PricePerUnit => Get(nameof(PricePerUnit));
        public string msgSignatureIsRequiredForChecklist => Get(nameof(msgSignatureIsRequiredForChecklist));
        public string Deliveries => Get(nameof(Deliveries));
        public string Delivery => Get(nameof(Delivery));
        public string msgChecklistHasNotBeenFinished => Get(nameof(msgChecklistHasNotBeenFinished));
        public string msgNotAllIssuesHaveBeenFinished => Get(nameof(msgNotAllIssuesHaveBeenFinished));
        public string msgOnceSignedTheDeliveryCannotBeChanged => Get(nameof(msgOnceSignedTheDeliveryCannotBeChanged));
        public string msgSearchChecklists => Get(nameof(msgSearchChecklists));
        public string msgSearchDeliveries => Get(nameof(msgSearchDeliveries));
        public string msgSearchDrawings => Get(nameof(msgSearchDrawings));
        public string msgSearchElements => Get(nameof(msgSearchElements));
        public string msgSearchIssues => Get(nameof(msgSearchIssues));
        public string msgSearchPlots => Get(nameof(msgSearchPlots));
        public string msgSearchProjects => Get(nameof(msgSearchProjects));
        public string msgSearchRooms => Get(nameof(msgSearchRooms));
        public string Summary => Get(nameof(Summary));
        public string BuyerSignature => Get(nameof(BuyerSignature));
        public string SecondBuyerSignature => Get(nameof(SecondBuyerSignature));
        public string msgDeliveryHasNotYetBeenSigned => Get(nameof(msgDeliveryHasNotYetBeenSigned));
        public string Applications => Get(nameof(Applications));
        public string CostObject => Get(nameof(CostObject));
        public string Vendor => Get(nameof(Vendor));
        public string msgSearchApplications => Get(nameof(msgSearchApplications));
        public string ApplicationLines => Get(nameof(ApplicationLines));
        public string msgSearchApplicationLines => Get(nameof(msgSearchApplicationLines));
        public string Lines => Get(nameof(Lines));
        public string Approved => Get(nameof(Approved));
        public string Released => Get(nameof(Released));
        public string ApplicationNo => Get(nameof(ApplicationNo));
        public string PurchaseOrderNo => Get(nameof(PurchaseOrderNo));
        public string QuantityReceived => Get(nameof(QuantityReceived));
        public string UnitOfMeasure => Get(nameof(UnitOfMeasure));
        public string Application => Get(nameof(Application));
        public string msgApplicationIsSent => Get(nameof(msgApplicationIsSent));
        public string msgSearchPurchaseLines => Get(nameof(msgSearchPurchaseLines));
        public string msgSearchPurchaseOrders => Get(nameof(msgSearchPurchaseOrders));
        public string PurchaseLines => Get(nameof(PurchaseLines));
        public string PurchaseOrders => Get(nameof(PurchaseOrders));
        public string msgApplicationIsCreated => Get(nameof(msgApplicationIsCreated));
        public string PurchaseOrder => Get(nameof(PurchaseOrder));
        public string msgSearchVendors => Get(nameof(msgSearchVendors));
        public string Vendors => Get(nameof(Vendors));
        public string GetOrder => Get(nameof(GetOrder));
        public string GetOrders => Get(nameof(GetOrders));
        public string msgSearchGetOrders => Get(nameof(msgSearchGetOrders));
        public string Posted => Get(nameof(Posted));
        public string GetOrderLine => Get(nameof(GetOrderLine));
        public string GetOrderLines => Get(nameof(GetOrderLines));
        public string msgSearchGetOrderLines => Get(nameof(msgSearchGetOrderLines));
        public string CostType => Get(nameof(CostType));
        public string Labor => Get(nameof(Labor));
        public string Material => Get(nameof(Material));
        public string Plant => Get(nameof(Plant));
        public string Subcontracting => Get(nameof(Subcontracting));
        public string Sundry => Get(nameof(Sundry));
        public string NewGetOrderLine => Get(nameof(NewGetOrderLine));
        public string msgGetOrderIsSent => Get(nameof(msgGetOrderIsSent));
        public string msgDoYouWantToPostTheApplication => Get(nameof(msgDoYouWantToPostTheApplication));
        public string msgDoYouWantToPostTheGetOrder => Get(nameof(msgDoYouWantToPostTheGetOrder));
        public string ExtraReceipt => Get(nameof(ExtraReceipt));
        public string msgExtraReceiptIsAdded => Get(nameof(msgExtraReceiptIsAdded));
        public string msgValueIsExpectedFor => Get(nameof(msgValueIsExpectedFor));
        public string msgValueIsRequiredFor => Get(nameof(msgValueIsRequiredFor));
        public string AmountReceived => Get(nameof(AmountReceived));
        public string Price => Get(nameof(Price));
        public string DocumentType => Get(nameof(DocumentType));
        public string msgSearchDocuments => Get(nameof(msgSearchDocuments));
        public string Address => Get(nameof(Address));

        #endregion


        #region

        /// <summary>
        /// Holds the shared instance once Instance has created it; it stays null until the first
        /// read of Instance.
        /// </summary>
        private static EmbeddedResources _instance;
        /// <summary>
        /// Lock object for the first creation in Instance; being private and static, only this
        /// class can lock on it.
        /// </summary>
        private static readonly object _syncRoot = new object();

        #endregion

        #region

        /// <summary>
        /// Double-checked creation: the unlocked test serves every read after the first, and the
        /// lock is taken only while no instance exists yet.
        /// </summary>
        public static EmbeddedResources Instance
        {
            get
            {
                if (_instance != null)
                    return _instance;

                lock (_syncRoot)
                {
                    // Tested again inside the lock because another thread may have created the
                    // instance between the outer test and taking the lock; without this second
                    // test, two threads could each build an instance and the second would
                    // overwrite the first.
                    if (_instance == null)
                        _instance = new EmbeddedResources();
                }

                return _instance;
            }
        }


        /// <summary>
        /// Resolves the primary manager on first use and keeps it in _resMgr, so later lookups on
        /// this object reuse it.
        /// </summary>
        private Veldatix.Base.App.Service.Localization.IResourceManager resourceManager
        {
            get
            {
                if (_resMgr != null) return _resMgr;
                // The choice is fixed at first use. If PrismApplicationBase is still null then,
                // the embedded manager stays in place even after a container exists. Otherwise the
                // container's registered IResourceManager is used; a registered manager that
                // throws ResourceStringNotFoundException for every key, as NavResourceManager
                // does, sends each lookup to the fallback.
                _resMgr = (PrismApplicationBase == null)
                        ? new EmbeddedResourceManager()
                        : PrismApplicationBase.Container.Resolve<Veldatix.Base.App.Service.Localization.IResourceManager>();

                return _resMgr;
            }
        }

        #endregion




        #region Fallback implementation for automatic backend resources

        /// <summary>
        /// Created only when a lookup in Get reaches the catch, then reused for later misses.
        /// </summary>
        private ResourceManager _fallbackResMgr;
        /// <summary>
        /// Backing field for resourceManager; it is null until the first lookup.
        /// </summary>
        private Veldatix.Base.App.Service.Localization.IResourceManager _resMgr;

        private ResourceManager fallbackResourceManager
        {
            get
            {
                if (_fallbackResMgr != null) return _fallbackResMgr;
                // The standard ResourceManager looks for the resource set named by AppResources'
                // full type name in the assembly that declares AppResources, which is the same
                // source EmbeddedResourceManager reads.
                _fallbackResMgr = new ResourceManager(typeof(AppResources).FullName,
                        typeof(AppResources).GetTypeInfo().Assembly);

                return _fallbackResMgr;
            }
        }

        #endregion

        /// <summary>
        /// Declared with new, so it hides the base Get instead of overriding it. A call through a
        /// reference typed as the base class runs the base Get, not this lookup chain.
        /// </summary>
        public new string Get(string name)
        {
            try
            {
                // A null or empty name returns an empty string without any lookup; because that
                // result is not null, base.Get is skipped as well.
                string text = string.IsNullOrEmpty(name) ? "" : resourceManager.GetString(name, CurrentCultureInfo);

                // Reached only when the manager returns null, as ResourceManager.GetString does
                // for a key it lacks, so misses in EmbeddedResourceManager go to base.Get.
                if (text == null)
                    text = base.Get(name);
                return text;
            }
            catch (Veldatix.Base.App.Service.Localization.ResourceStringNotFoundException)
            {
                // The fallback can itself return null when AppResources lacks the key, and that
                // null is returned unchanged.
                return fallbackResourceManager.GetString(name, CurrentCultureInfo);
            }
        }

        /// <summary>
        /// Builds the key from the type's name followed by the value's text. For example,
        /// IssueStatusType.InProgress gives the key IssueStatusTypeInProgress. A numeric value that
        /// has no enum name gives digits in place of the name.
        /// </summary>
        internal string Get<T>(T enumValue)
        {
            var key = $"{typeof(T).Name}{enumValue}";
            return Get(key);
        }
    }

    /// <summary>
    /// Satisfies IResourceManager with the GetString overloads it inherits from ResourceManager. A
    /// missing key therefore yields null instead of ResourceStringNotFoundException, and
    /// EmbeddedResources.Get then falls back to base.Get.
    /// </summary>
    public class EmbeddedResourceManager : ResourceManager, Veldatix.Base.App.Service.Localization.IResourceManager
    {

        /// <summary>
        /// Uses the same base name and assembly as the fallback manager in EmbeddedResources, so
        /// both read the same AppResources strings.
        /// </summary>
        public EmbeddedResourceManager()
            : base(typeof(AppResources).FullName, typeof(AppResources).GetTypeInfo().Assembly)
        {
        }
    }
}
