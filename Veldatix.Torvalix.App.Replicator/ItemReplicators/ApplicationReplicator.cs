/*
 * Synchronises a project's applications between a remote source and local repositories, and queues
 * outgoing application commands. PullAsync(Project) fetches an ApplicationDataComposite and keeps
 * the project's id in instance fields. SaveToRepository then uses that cached state to rebuild
 * applications, passes the same composite to the line, purchase-order and purchase-line
 * replicators, and deletes orphans. Locally modified applications survive a refresh because their
 * incoming copies are dropped before insertion. Post and AddExtraReceipt write work to a message
 * queue or queue-item repository instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Communicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;
using Veldatix.Torvalix.Shared.ReplicationObject;
using Newtonsoft.Json;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class ApplicationReplicator : IApplicationReplicator
    {
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly IApplicationCommunicator _applicationCommunicator;
        private readonly IProjectRepository _projectRepository;
        private readonly IApplicationRepository _applicationRepository;
        private readonly IQueueItemRepository _queueItemRepository;
        private readonly IApplicationLineReplicator _applicationLineReplicator;
        private readonly IPurchaseOrderReplicator _purchaseOrderReplicator;
        private readonly IPurchaseLineReplicator _purchaseLineReplicator;
        private readonly IMessageQueueProgressReporter _messageQueueProgressReporter;
        private readonly Lazy<INormalPrioMessageQueue> _messageQueue;

        private readonly ILoggerService _loggerService;

        /// <summary>
        /// Set by PullAsync(Project) and read by SaveToRepository, so an instance holds one pulled
        /// project at a time and a save must follow a pull.
        /// </summary>
        private ApplicationDataComposite _applicationDataComposite;
        private Guid? _currentProjectId;

        public ApplicationReplicator(IAppConfigRepository appConfigRepository,
            IApplicationCommunicator applicationCommunicator, IProjectRepository projectRepository,
            IApplicationRepository applicationRepository, IQueueItemRepository queueItemRepository,
            IApplicationLineReplicator applicationLineReplicator, IPurchaseOrderReplicator purchaseOrderReplicator,
            IPurchaseLineReplicator purchaseLineReplicator,
            IMessageQueueProgressReporter messageQueueProgressReporter,
            Lazy<INormalPrioMessageQueue> messageQueue, ILoggerService loggerService)
        {
            _appConfigRepository = appConfigRepository;
            _applicationCommunicator = applicationCommunicator;
            _projectRepository = projectRepository;
            _applicationRepository = applicationRepository;
            _queueItemRepository = queueItemRepository;
            _applicationLineReplicator = applicationLineReplicator;
            _purchaseOrderReplicator = purchaseOrderReplicator;
            _purchaseLineReplicator = purchaseLineReplicator;
            _messageQueueProgressReporter = messageQueueProgressReporter;
            _messageQueue = messageQueue;

            _loggerService = loggerService;
        }

        /// <summary>
        /// Each use calls the repository's Get again rather than reading a cached value.
        /// </summary>
        private AppConfig config => _appConfigRepository.Get();

        /// <summary>
        /// The parameterless overload is unsupported because a pull needs the project whose number
        /// and id scope the data.
        /// </summary>
        public Task PullAsync() => throw new NotSupportedException();

        public async Task PullAsync(Project project)
        {
            var sw = Stopwatch.StartNew();
            // Clearing first means that if the fetch throws, the previous project's composite is
            // not left behind for a later save.
            clearCache();

            _applicationDataComposite =
                await _applicationCommunicator.GetApplicationsAsync(config.ResourceCompany, project.No);
            _currentProjectId = project.SystemId;

            _loggerService.Log(new LogEvent(LogEventName.Timing,
                new AdditionalInformation().AddTiming(sw.ElapsedAndStop(), "ElapsedTime")
                    .AddMessage("pullApplications")));
        }

        public void SaveToRepository()
        {
            var sw = Stopwatch.StartNew();
            // Taken before any flush, this cutoff limits orphan deletion to rows whose
            // LastModified is earlier than the start of this save.
            var lastModifiedBefore = DateTime.Now;
            flushApplications(_currentProjectId, _applicationDataComposite);

            // These replicators receive the same composite after flushApplications has removed
            // locally modified applications from its list.
            _applicationLineReplicator.FlushApplicationLines(_currentProjectId, _applicationDataComposite);
            _purchaseOrderReplicator.FlushPurchaseOrders(_currentProjectId, _applicationDataComposite);
            _purchaseLineReplicator.FlushPurchaseLines(_currentProjectId, _applicationDataComposite);

            // Built after the flushes, so it reflects what is stored now. The application pass
            // runs first and drops the ids it deletes, so the application-line pass sees the
            // reduced set.
            var linkedToEntities = getLinkedToEntities();
            DeleteOrphans(_currentProjectId, lastModifiedBefore, linkedToEntities);
            _applicationLineReplicator.DeleteOrphans(_currentProjectId, lastModifiedBefore, linkedToEntities);

            _loggerService.Log(new LogEvent(LogEventName.Timing,
                new AdditionalInformation().AddTiming(sw.ElapsedAndStop(), "ElapsedTime")
                    .AddMessage("flushApplications")));
        }

        public void FlushSingleApplication(ApplicationDataComposite applicationDataComposite)
        {
            // Inserts without deleting existing rows or filtering duplicates, unlike the full
            // refresh path.
            _applicationRepository.InsertSet(applicationDataComposite.Applications);
            _applicationLineReplicator.FlushApplicationLinesForSingleApplication(applicationDataComposite);
        }

        public void Post(Guid? applicationId)
        {
            // An unknown id, or an application that is neither in review nor rejected, makes Post
            // a silent no-op.
            var success = _applicationRepository.TryGetById(applicationId, out var application);
            if (!success)
                return;

            if (application.Status != ApplicationStatusType.InReview &&
                application.Status != ApplicationStatusType.Rejected)
                return;

            // The lazy queue is resolved only once an application qualifies, and each post gets a
            // fresh correlation id.
            _messageQueue.Value.AddToQueue(config.ResourceCompany, application, ApplicationCommands.Post,
                Guid.NewGuid());
        }

        public void AddExtraReceipt(ExtraReceipt extraReceipt)
        {
            var json = JsonConvert.SerializeObject(extraReceipt);
            // The receipt is stored as JSON, with its runtime type name as the related entity name
            // and an empty transaction id.
            var queueItem = new QueueItem
            {
                LastModified = extraReceipt.LastModified,
                TransactionId = string.Empty,
                RelatedEntityName = extraReceipt.GetType().Name,
                Command = ApplicationCommands.AddExtraReceipt,
                CompanyName = config.ResourceCompany,
                CorrelationId = Guid.NewGuid(),
                Json = json,
                UseJson = json != null
            };

            // Progress is reported only after the insert, so listeners hear of the item once it is
            // stored.
            _queueItemRepository.Insert(queueItem, InsertOptions.ClearChangeTracking);
            _messageQueueProgressReporter.ReportProgress(ProgressType.UpdateItem, queueItem);
        }

        public void DeleteOrphans(Guid? projectIdRefresh, DateTime lastModifiedBefore,
            HashSet<ProjectEntity> linkedToEntities)
        {
            // The first ToList runs the repository query. The link check then runs in memory and
            // keeps only applications whose ProjectId matches no EntityId in the set, for example
            // one whose project is no longer among the linked entities.
            var applications = _applicationRepository
                .FindSet(x => x.ProjectId == projectIdRefresh && x.LastModified < lastModifiedBefore).ToList()
                .Where(x => linkedToEntities.All(e => e.EntityId != x.ProjectId)).ToList();
            // Each deleted application's SystemId leaves the shared set, so later orphan passes
            // using that set no longer treat it as linked.
            foreach (var application in applications)
                linkedToEntities.RemoveWhere(e => e.EntityId == application.SystemId);
            _applicationRepository.DeleteSet(applications);
        }

        private void clearCache()
        {
            _applicationDataComposite = null;
        }

        private void flushApplications(Guid? projectIdRefresh, ApplicationDataComposite applicationDataComposite)
        {
            // The logged quantity is the count before removeDuplicates shrinks the list.
            _loggerService.Log(new LogEvent(LogEventName.Quantity,
                new AdditionalInformation().AddMeasurement("quantity", applicationDataComposite.Applications.Count)
                    .AddMessage("flushApplications")));

            // Example: stored A unmodified and B modified, incoming A', B', C'. A is deleted, B'
            // is dropped from the composite, A' and C' are inserted, and B keeps its local
            // changes.
            deleteModifiedNone(projectIdRefresh);
            removeDuplicates(projectIdRefresh, applicationDataComposite);
            _applicationRepository.InsertSet(applicationDataComposite.Applications);
        }

        private void deleteModifiedNone(Guid? projectIdRefresh)
        {
            var modifiedApplications = _applicationRepository
                .FindSet(x => x.ProjectId == projectIdRefresh && x.ModificationStatus == ModificationStatus.None)
                .ToList();
            _applicationRepository.DeleteSet(modifiedApplications);
        }

        private void removeDuplicates(Guid? projectIdRefresh, ApplicationDataComposite applicationDataComposite)
        {
            var modifiedApplications = _applicationRepository.FindSet(x =>
                    x.ProjectId == projectIdRefresh && x.ModificationStatus != ModificationStatus.None)
                .ToList();
            foreach (var modifiedApplication in modifiedApplications)
            {
                // For each modified application, only the first incoming entry with a matching
                // SystemId is removed.
                var applicationToRemove = applicationDataComposite.Applications.FirstOrDefault(x =>
                    x.SystemId == modifiedApplication.SystemId);
                if (applicationToRemove != null)
                    applicationDataComposite.Applications.Remove(applicationToRemove);
            }
        }

        /// <summary>
        /// Covers every stored project and application, not only the current project, pairing each
        /// project with its own SystemId and each application with its ProjectId and SystemId.
        /// </summary>
        private HashSet<ProjectEntity> getLinkedToEntities()
        {
            var projectEntities = new HashSet<ProjectEntity>();
            var projectsLinks = _projectRepository
                .FindAll().Select(x => new ProjectEntity(x.SystemId, x.SystemId))
                .ToHashSet_();
            var applications = _applicationRepository
                .FindAll().Select(x => new ProjectEntity(x.ProjectId, x.SystemId))
                .ToHashSet_();
            projectEntities.UnionWith(projectsLinks);
            projectEntities.UnionWith(applications);
            return projectEntities;
        }
    }
}
