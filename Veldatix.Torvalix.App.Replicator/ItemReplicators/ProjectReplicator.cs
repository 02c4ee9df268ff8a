/*
 * Pulls project data from the server into an in-memory ProjectDataComposite, then writes that
 * composite into the local project repository and hands it to many per-entity replicators.
 * PullAsync() fetches every project for the resource company, while PullAsync(Project) fetches one
 * project. For a maintenance-and-renovation project it makes a second request and merges that
 * result's extension, settlement, room and document data into the first. SaveToRepository runs
 * flushProjects, which reads both _projectDataComposite and _currentProjectId as set by the last
 * pull, so a pull must come first. Post queues one local project for upload together with its
 * documents and document usages. Every public method returns at once unless the
 * performance-improvements feature is available.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Communicators;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.Shared.ReplicationObject;
using Prism.Events;
using Prism.Services;
using DocumentParentType = Veldatix.Torvalix.App.Model.Enums.DocumentParentType;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    /// <summary>
    /// Coordinates a project pull-and-save cycle and delegates each child entity type to its own
    /// replicator, so this class owns only project rows and the order of the cascade.
    /// </summary>
    public class ProjectReplicator : IProjectReplicator, IDataPuller
    {
        /// <summary>
        /// Supplies the localized title, message and button text for the "project no longer
        /// available" alert shown by flushProjects.
        /// </summary>
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        private readonly IAppConfigRepository _appConfigRepository;
        private readonly IProjectCommunicator _projectCommunicator;
        private readonly IProjectRepository _projectRepository;
        private readonly ILinkHelper _linkHelper;
        private readonly IDocumentReplicator _documentReplicator;
        private readonly IPlotReplicator _plotReplicator;
        private readonly IElementReplicator _elementReplicator;
        private readonly IDeliveryReplicator _deliveryReplicator;
        private readonly IChecklistLinkReplicator _checklistLinkReplicator;
        private readonly IChecklistCopyReplicator _checklistCopyReplicator;
        private readonly IIssueReplicator _issueReplicator;
        private readonly IDocumentUsageReplicator _documentUsageReplicator;
        private readonly IResponsiblePersonReplicator _responsiblePersonReplicator;
        private readonly IAppPageDocumentPortalSubsiteReplicator _appPageDocumentPortalSubsiteReplicator;
        private readonly ISettlementQuantityReplicator _settlementQuantityReplicator;
        private readonly IExtensionReplicator _extensionReplicator;
        private readonly IExtensionMainGroupReplicator _extensionMainGroupReplicator;
        private readonly IExtensionGroupReplicator _extensionGroupReplicator;
        private readonly IExtensionSubGroupReplicator _extensionSubGroupReplicator;
        private readonly IHouseModelReplicator _houseModelReplicator;
        private readonly IRoomReplicator _roomReplicator;
        private readonly ISettlementLineReplicator _settlementLineReplicator;
        private readonly IExtensionLineReplicator _extensionLineReplicator;
        private readonly ISignatureReplicator _signatureReplicator;
        private readonly IApplicationReplicator _applicationReplicator;
        private readonly IApplicationLineReplicator _applicationLineReplicator;
        private readonly IPurchaseOrderReplicator _purchaseOrderReplicator;
        private readonly IPurchaseLineReplicator _purchaseLineReplicator;
        private readonly IGetOrderReplicator _getOrderReplicator;
        private readonly IGetOrderLineReplicator _getOrderLineReplicator;

        private readonly Lazy<IHighPrioMessageQueue> _messageQueue;
        private readonly IMessageQueueChecker _messageQueueChecker;
        private readonly IAppFeatureController _appFeatureController;
        private readonly ILoggerService _loggerService;
        private readonly IDeviceService _deviceService;
        private readonly IPageDialogService _pageDialogService;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Holds the result of the last pull until SaveToRepository flushes it; clearCache sets it
        /// to null before each pull and after each save.
        /// </summary>
        private ProjectDataComposite _projectDataComposite;
        /// <summary>
        /// Set only when a single maintenance-and-renovation project is pulled; its collections are
        /// copied or appended into _projectDataComposite during that pull, and clearCache does not
        /// reset it.
        /// </summary>
        private ProjectDataComposite _projectMaintenanceAndRenovationDataComposite;
        /// <summary>
        /// Null after a pull of all projects and set to the project's SystemId after a
        /// single-project pull; flushProjects uses this to choose between a full reconcile and a
        /// single-project refresh.
        /// </summary>
        private Guid? _currentProjectId;

        public ProjectReplicator(IAppConfigRepository appConfigRepository,
            IProjectCommunicator projectCommunicator,
            IProjectRepository projectRepository,
            ILinkHelper linkHelper,
            IDocumentReplicator documentReplicator,
            IPlotReplicator plotReplicator,
            IElementReplicator elementReplicator,
            IDeliveryReplicator deliveryReplicator,
            IChecklistLinkReplicator checklistLinkReplicator,
            IChecklistCopyReplicator checklistCopyReplicator,
            IIssueReplicator issueReplicator,
            IDocumentUsageReplicator documentUsageReplicator,
            IResponsiblePersonReplicator responsiblePersonReplicator,
            IAppPageDocumentPortalSubsiteReplicator appPageDocumentPortalSubsiteReplicator,
            ISettlementQuantityReplicator settlementQuantityReplicator,
            IExtensionReplicator extensionReplicator,
            IExtensionMainGroupReplicator extensionMainGroupReplicator,
            IExtensionGroupReplicator extensionGroupReplicator,
            IExtensionSubGroupReplicator extensionSubGroupReplicator,
            IHouseModelReplicator houseModelReplicator,
            IRoomReplicator roomReplicator,
            ISettlementLineReplicator settlementLineReplicator,
            IExtensionLineReplicator extensionLineReplicator,
            ISignatureReplicator signatureReplicator,
            IApplicationReplicator applicationReplicator,
            IApplicationLineReplicator applicationLineReplicator,
            IPurchaseOrderReplicator purchaseOrderReplicator,
            IPurchaseLineReplicator purchaseLineReplicator,
            IGetOrderReplicator getOrderReplicator,
            IGetOrderLineReplicator getOrderLineReplicator,
            Lazy<IHighPrioMessageQueue> messageQueue,
            IMessageQueueChecker messageQueueChecker,
            IAppFeatureController appFeatureController,
            ILoggerService loggerService,
            IDeviceService deviceService,
            IPageDialogService pageDialogService,
            IEventAggregator eventAggregator)
        {
            _appConfigRepository = appConfigRepository;
            _projectCommunicator = projectCommunicator;
            _projectRepository = projectRepository;
            _linkHelper = linkHelper;
            _documentReplicator = documentReplicator;
            _plotReplicator = plotReplicator;
            _elementReplicator = elementReplicator;
            _deliveryReplicator = deliveryReplicator;
            _checklistLinkReplicator = checklistLinkReplicator;
            _checklistCopyReplicator = checklistCopyReplicator;
            _issueReplicator = issueReplicator;
            _documentUsageReplicator = documentUsageReplicator;
            _responsiblePersonReplicator = responsiblePersonReplicator;
            _appPageDocumentPortalSubsiteReplicator = appPageDocumentPortalSubsiteReplicator;
            _settlementQuantityReplicator = settlementQuantityReplicator;
            _extensionReplicator = extensionReplicator;
            _extensionMainGroupReplicator = extensionMainGroupReplicator;
            _extensionGroupReplicator = extensionGroupReplicator;
            _extensionSubGroupReplicator = extensionSubGroupReplicator;
            _houseModelReplicator = houseModelReplicator;
            _roomReplicator = roomReplicator;
            _settlementLineReplicator = settlementLineReplicator;
            _extensionLineReplicator = extensionLineReplicator;
            _signatureReplicator = signatureReplicator;
            _applicationReplicator = applicationReplicator;
            _applicationLineReplicator = applicationLineReplicator;
            _purchaseOrderReplicator = purchaseOrderReplicator;
            _purchaseLineReplicator = purchaseLineReplicator;
            _getOrderReplicator = getOrderReplicator;
            _getOrderLineReplicator = getOrderLineReplicator;
            _messageQueue = messageQueue;
            _messageQueueChecker = messageQueueChecker;
            _appFeatureController = appFeatureController;
            _loggerService = loggerService;
            _deviceService = deviceService;
            _pageDialogService = pageDialogService;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Reads the configuration from the repository on every access, so each call sees the
        /// current ResourceCompany.
        /// </summary>
        private AppConfig config => _appConfigRepository.Get();

        /// <summary>
        /// Replaces the cache with every project of the company and clears _currentProjectId, so
        /// the next SaveToRepository takes the full-reconcile path in flushProjects.
        /// </summary>
        public async Task PullAsync()
        {
            if (!_appFeatureController.IsPerformanceImprovementsAvailable())
                return;

            var sw = Stopwatch.StartNew();

            // The cache is cleared before the request, so if GetProjectsAsync throws, the
            // composite stays null rather than holding stale data.
            clearCache();

            _projectDataComposite = await _projectCommunicator.GetProjectsAsync(config.ResourceCompany);
            _currentProjectId = null;

            _loggerService.Log(new LogEvent(LogEventName.Timing, new AdditionalInformation()
                .AddTiming(sw.ElapsedAndStop(), "ElapsedTime")
                .AddMessage("pullProjects")));
        }

        /// <summary>
        /// Replaces the cache with the data for one project, looked up by project.No, and records
        /// project.SystemId as the project that the next SaveToRepository refreshes.
        /// </summary>
        public async Task PullAsync(Project project)
        {
            if (!_appFeatureController.IsPerformanceImprovementsAvailable())
                return;

            var sw = Stopwatch.StartNew();

            clearCache();

            _projectDataComposite = await _projectCommunicator.GetProjectAsync(config.ResourceCompany, project.No);

            // Reads the flag from the first returned project. With no projects the result is null,
            // HasValue is false and no second request is made.
            bool? maintenanceAndRenovation = _projectDataComposite.Projects.FirstOrDefault()?.MaintenanceAndRenovation;
            if (maintenanceAndRenovation.HasValue && maintenanceAndRenovation.Value)
            {
                // Makes the same request again with a trailing true argument; fields of this
                // second result then override or extend the first.
                _projectMaintenanceAndRenovationDataComposite =
                    await _projectCommunicator.GetProjectAsync(config.ResourceCompany, project.No, true);
                // The extension, house model, room and settlement collections are replaced
                // wholesale by the second result's lists, so the values from the first request for
                // these collections are discarded.
                _projectDataComposite.ExtensionMainGroups =
                    _projectMaintenanceAndRenovationDataComposite.ExtensionMainGroups;
                _projectDataComposite.ExtensionGroups = _projectMaintenanceAndRenovationDataComposite.ExtensionGroups;
                _projectDataComposite.ExtensionSubGroups =
                    _projectMaintenanceAndRenovationDataComposite.ExtensionSubGroups;
                _projectDataComposite.HouseModels = _projectMaintenanceAndRenovationDataComposite.HouseModels;
                _projectDataComposite.Rooms = _projectMaintenanceAndRenovationDataComposite.Rooms;
                _projectDataComposite.SettlementQuantities =
                    _projectMaintenanceAndRenovationDataComposite.SettlementQuantities;
                _projectDataComposite.SettlementLines = _projectMaintenanceAndRenovationDataComposite.SettlementLines;
                _projectDataComposite.SettlementLineComments =
                    _projectMaintenanceAndRenovationDataComposite.SettlementLineComments;
                _projectDataComposite.Extensions = _projectMaintenanceAndRenovationDataComposite.Extensions;
                _projectDataComposite.ExtensionLines = _projectMaintenanceAndRenovationDataComposite.ExtensionLines;
                _projectDataComposite.ExtensionLineComments =
                    _projectMaintenanceAndRenovationDataComposite.ExtensionLineComments;

                // Documents and document links are appended rather than replaced, so the composite
                // holds both results' entries. No duplicate check is made here.
                foreach (var document in _projectMaintenanceAndRenovationDataComposite.Documents)
                {
                    _projectDataComposite.Documents.Add(document);
                }

                foreach (var documentLink in _projectMaintenanceAndRenovationDataComposite.DocumentLinks)
                {
                    _projectDataComposite.DocumentLinks.Add(documentLink);
                }
            }
            _currentProjectId = project.SystemId;

            _loggerService.Log(new LogEvent(LogEventName.Timing, new AdditionalInformation()
                .AddTiming(sw.ElapsedAndStop(), "ElapsedTime")
                .AddInformation("projectNo", project.No)
                .AddMessage("pullProject")));
        }

        /// <summary>
        /// Writes the pulled data and then drops the cache. flushProjects reads
        /// _projectDataComposite.Projects, so a PullAsync must have run since the last save.
        /// </summary>
        public void SaveToRepository()
        {
            if (!_appFeatureController.IsPerformanceImprovementsAvailable())
                return;

            flushProjects();
            clearCache();
        }

        /// <summary>
        /// Loads the local project by id and enqueues a Post command with a fresh Guid as the
        /// message id, followed by posts of the project's documents and document usages.
        /// </summary>
        public void Post(Guid? projectId)
        {
            if (!_appFeatureController.IsPerformanceImprovementsAvailable())
                return;

            var modelBase = _projectRepository.GetById(projectId);
            // If the project is already queued, the method returns here, so its documents and
            // document usages are not posted on this call either.
            if (_messageQueueChecker.IsQueued(modelBase))
                return;

            _messageQueue.Value.AddToQueue(config.ResourceCompany, modelBase, ProjectCommands.Post, Guid.NewGuid());

            _documentReplicator.Post(modelBase);
            _documentUsageReplicator.Post(modelBase);
        }

        /// <summary>
        /// Only the composite is reset; _currentProjectId and the maintenance-and-renovation
        /// composite keep their values.
        /// </summary>
        private void clearCache()
        {
            _projectDataComposite = null;
        }

        /// <summary>
        /// Synchronizes local storage with the cached composite: it decides which project ids to
        /// refresh, updates the project rows, flushes each child entity type, deletes orphans, and
        /// publishes ProjectFeaturesUpdated for each refreshed id.
        /// </summary>
        private void flushProjects()
        {
            // One timestamp is taken before any writes and passed to every DeleteOrphans overload
            // that accepts a date, so all of them compare against the same moment.
            DateTime refreshDate = DateTime.Now;
            var refreshIds = new List<Guid?>();
            var projectsToDelete = new List<Project>();
            var projectsToInsert = new List<Project>();

            // Single-project path: only the pulled project id is refreshed. If the server returned
            // no project, the user is alerted and the method returns before any local data for
            // that project is touched.
            if (!_currentProjectId.IsNullOrEmpty())
            {
                refreshIds.Add(_currentProjectId);
                if (_projectDataComposite.Projects.IsNullOrEmpty())
                {
                    // The dialog is posted to the main thread because this method can run off the
                    // UI thread; the alert's task is not awaited, so flushProjects returns before
                    // the user dismisses it.
                    _deviceService.BeginInvokeOnMainThread(() =>
                    {
                        _pageDialogService.DisplayAlertAsync(_res.Message, _res.msgProjectIsNoLongerAvailable, _res.OK);
                    });
                    return;
                }
            } else
            {
                // Full path: projects are compared by SystemId in both directions. For example,
                // local {A,B} and server {B,C} give delete [A] and insert [C], so refreshIds is
                // [A,C] and B is not refreshed in this pass.
                var localProjects = _projectRepository.FindAll().ToList();
                projectsToDelete =
                    localProjects.Where(x => _projectDataComposite.Projects.All(y => y.SystemId != x.SystemId))
                        .ToList();
                projectsToInsert = _projectDataComposite.Projects
                    .Where(x => localProjects.All(y => y.SystemId != x.SystemId)).ToList();

                refreshIds.AddRange(projectsToDelete.Select(x => x.SystemId));
                refreshIds.AddRange(projectsToInsert.Select(x => x.SystemId));

                _projectRepository.DeleteSet(projectsToDelete);
                _projectRepository.InsertSet(projectsToInsert);
            }

            // Each refreshed id runs the whole flush and orphan cascade, and each pass is timed
            // and logged separately.
            foreach (var projectIdRefresh in refreshIds)
            {
                var sw = Stopwatch.StartNew();
                // This is null for an id that came from projectsToDelete, because that project is
                // not in the server list. The modify step is then skipped, and the event published
                // at the end carries null.
                var project = _projectDataComposite.Projects.FirstOrDefault(x => x.SystemId == projectIdRefresh);

                // Updates only projects that already existed locally; projects just inserted are
                // skipped, matched by No. The local-only fields Idx, plot filters and LastSentOn
                // are copied onto the server copy before Modify so they survive the overwrite.
                if (project != null && !projectsToInsert.Exists(x => x.No == project.No) &&
                    _projectRepository.TryGetById(project.SystemId, out var projectLocal))
                {
                    project.Idx = projectLocal.Idx;
                    project.PlotFilterHouseModels = projectLocal.PlotFilterHouseModels;
                    project.PlotFilterBlockNos = projectLocal.PlotFilterBlockNos;
                    project.LastRefreshedOn = DateTime.Now;
                    project.LastSentOn = projectLocal.LastSentOn;
                    _projectRepository.Modify(project, false);
                }

                // Every child replicator receives the same id and the whole composite, and is
                // given the id even when the project was deleted locally.
                _plotReplicator.FlushPlots(projectIdRefresh, _projectDataComposite);
                _elementReplicator.FlushElements(projectIdRefresh, _projectDataComposite);
                _deliveryReplicator.FlushDeliveries(projectIdRefresh, _projectDataComposite);
                _checklistLinkReplicator.FlushChecklistLinks(projectIdRefresh, _projectDataComposite);
                _checklistCopyReplicator.FlushChecklistCopies(projectIdRefresh, _projectDataComposite);
                _issueReplicator.FlushIssues(projectIdRefresh, _projectDataComposite);
                _documentUsageReplicator.FlushDocumentUsages(projectIdRefresh, _projectDataComposite);
                _responsiblePersonReplicator.FlushResponsiblePersons(projectIdRefresh, _projectDataComposite);
                _appPageDocumentPortalSubsiteReplicator.FlushAppPageDocumentPortalSubsites(projectIdRefresh,
                    _projectDataComposite);

                // House models and rooms are needed by both the settlement and the extension
                // features, so they are flushed when either feature is on.
                if (_appFeatureController.IsSettlementQuantitiesAvailable() || _appFeatureController.IsExtensionsAvailable())
                {
                    _houseModelReplicator.FlushHouseModels(projectIdRefresh, _projectDataComposite);
                    _roomReplicator.FlushRooms(projectIdRefresh, _projectDataComposite);
                }

                if (_appFeatureController.IsSettlementQuantitiesAvailable())
                {
                    _settlementQuantityReplicator.FlushSettlementQuantities(projectIdRefresh, _projectDataComposite);
                    _settlementLineReplicator.FlushSettlementLines(projectIdRefresh, _projectDataComposite);
                }

                if (_appFeatureController.IsExtensionsAvailable())
                {
                    _extensionReplicator.FlushExtensions(projectIdRefresh, _projectDataComposite);
                    _extensionMainGroupReplicator.FlushExtensionMainGroups(projectIdRefresh, _projectDataComposite);
                    _extensionGroupReplicator.FlushExtensionGroups(projectIdRefresh, _projectDataComposite);
                    _extensionSubGroupReplicator.FlushExtensionSubGroups(projectIdRefresh, _projectDataComposite);
                    _extensionLineReplicator.FlushExtensionLines(projectIdRefresh, _projectDataComposite);
                }

                // Documents are flushed once per parent type from the whole composite, without the
                // project id. In the full path they are therefore re-flushed on every loop pass
                // with the same data.
                _documentReplicator.FlushDocuments(_projectDataComposite, DocumentParentType.Project);
                _documentReplicator.FlushDocuments(_projectDataComposite, DocumentParentType.Plot);
                _documentReplicator.FlushDocuments(_projectDataComposite, DocumentParentType.Element);
                _documentReplicator.FlushDocuments(_projectDataComposite, DocumentParentType.ChecklistCopyLine);
                _documentReplicator.FlushDocuments(_projectDataComposite, DocumentParentType.Issue);
                _documentReplicator.FlushDocuments(_projectDataComposite, DocumentParentType.SettlementLine);
                _documentReplicator.FlushDocuments(_projectDataComposite, DocumentParentType.ExtensionLine);

                // Signatures are likewise flushed from the whole composite without a project id.
                _signatureReplicator.FlushSignatures(_projectDataComposite);

                _loggerService.Log(new LogEvent(LogEventName.Timing, new AdditionalInformation()
                    .AddTiming(sw.ElapsedAndStop(), "ElapsedTime")
                    .AddMessage("flushProject")));

                // Restarting the stopwatch makes the second timing cover only orphan deletion.
                sw.Restart();
                // Linked entities are read after all flushes for this id, so the orphan checks
                // below see the rows just written.
                var linkedToEntities = _linkHelper.GetLinkedToEntities();

                // Plot, document and signature orphan removal take only the linked set, while the
                // other replicators also take the project id and refreshDate.
                _plotReplicator.DeleteOrphans(linkedToEntities);
                _deliveryReplicator.DeleteOrphans(projectIdRefresh, refreshDate, linkedToEntities);
                _checklistCopyReplicator.DeleteOrphans(projectIdRefresh, refreshDate, linkedToEntities);
                _issueReplicator.DeleteOrphans(projectIdRefresh, refreshDate, linkedToEntities);
                // Document usages are cleaned by project and date only, without the linked-entity
                // set.
                _documentUsageReplicator.DeleteOrphans(projectIdRefresh, refreshDate);
                _settlementLineReplicator.DeleteOrphans(projectIdRefresh, refreshDate, linkedToEntities);
                _extensionLineReplicator.DeleteOrphans(projectIdRefresh, refreshDate, linkedToEntities);
                _applicationReplicator.DeleteOrphans(projectIdRefresh, refreshDate, linkedToEntities);
                _applicationLineReplicator.DeleteOrphans(projectIdRefresh, refreshDate, linkedToEntities);
                _getOrderReplicator.DeleteOrphans(projectIdRefresh, refreshDate, linkedToEntities);
                _getOrderLineReplicator.DeleteOrphans(projectIdRefresh, refreshDate, linkedToEntities);

                // Purchase orders and lines are not part of the project composite, so only for a
                // project removed from the server are their replicators given empty lists for that
                // id.
                if (projectsToDelete.Exists(x => x.SystemId == projectIdRefresh))
                {
                    _purchaseOrderReplicator.FlushPurchaseOrders(projectIdRefresh,
                        new ApplicationDataComposite {PurchaseOrders = new List<PurchaseOrder>()});
                    _purchaseLineReplicator.FlushPurchaseLines(projectIdRefresh,
                        new ApplicationDataComposite {PurchaseLines = new List<PurchaseLine>()});
                }

                // Removes this project's local documents that are absent from the composite, then
                // removes documents and signatures no longer linked to any entity.
                _documentReplicator.DeleteDocumentsNotProjectDataComposite(projectIdRefresh, _projectDataComposite,
                    linkedToEntities);
                _documentReplicator.DeleteOrphans(linkedToEntities);

                _signatureReplicator.DeleteOrphans(linkedToEntities);

                _loggerService.Log(new LogEvent(LogEventName.Timing, new AdditionalInformation()
                    .AddTiming(sw.ElapsedAndStop(), "ElapsedTime")
                    .AddMessage("deleteOrphans")));

                // Published on the main thread so that UI subscribers react to the refreshed
                // project. It is not awaited and runs after the loop has moved on.
                _deviceService.BeginInvokeOnMainThread(() =>
                {
                    _eventAggregator.GetEvent<ProjectFeaturesUpdated>().Publish(project);
                });
            }
        }
    }
}
