/*
 * Builds a tree of one project's locally changed data and sends it to the server, then folds the
 * server's per-record answers back into the local store. Send loads the project, and the private
 * get…Composite builders walk down through plots, elements, deliveries, checklist copies and their
 * lines, issues, settlement and extension lines, comments and signatures. Each builder returns
 * null when nothing in its branch needs sending, so unchanged branches are left out. The tree is
 * mapped with Mapster, serialized with Newtonsoft.Json and handed to the replication message
 * replicator. On a good response, processResponseData decodes the returned list and, record by
 * record, clears modification flags, stores server-assigned numbers or logs processing errors. A
 * ProjectUpdated event is then published on the main thread.
 */
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Replicator.DataSenders;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using ReplicationObjects = Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;
using TableId = Veldatix.Torvalix.Shared.Model.Enums.BackendTable;
using Mapster;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.Replicator.DataSenders
{
    /// <summary>
    /// Queue-driven sender for Project items. Send is the only public entry point; the private
    /// members first build the outgoing composite and then apply the response, all through the
    /// repositories held in the fields below.
    /// </summary>
    public class ProjectSender : DataSenderBase<Project>
    {
        /// <summary>
        /// The repositories are read while building the composite and written while processing the
        /// response, so the same record can be loaded once for sending and again for acknowledging.
        /// </summary>
        private readonly IProjectRepository _projectRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly IPlotCommentRepository _plotCommentRepository;
        private readonly IElementRepository _elementRepository;
        private readonly IDeliveryRepository _deliveryRepository;
        private readonly IChecklistCopyRepository _checklistCopyRepository;
        private readonly IChecklistCopyLinkRepository _checklistCopyLinkRepository;
        /// <summary>
        /// Holds links that were deleted locally; they are sent along with live links and removed
        /// here once the server confirms them.
        /// </summary>
        private readonly IDeletedChecklistCopyLinkRepository _deletedChecklistCopyLinkRepository;
        private readonly IChecklistCopyLineRepository _checklistCopyLineRepository;
        private readonly IChecklistCopyLineDependencyRepository _checklistCopyLineDependencyRepository;
        private readonly IChecklistCopyLineCommentRepository _checklistCopyLineCommentRepository;
        private readonly IIssueRepository _issueRepository;
        private readonly IIssueLinkRepository _issueLinkRepository;
        private readonly IIssueCommentRepository _issueCommentRepository;
        private readonly ISettlementLineRepository _settlementLineRepository;
        private readonly ISettlementLineCommentRepository _settlementLineCommentRepository;
        private readonly IExtensionLineRepository _extensionLineRepository;
        private readonly IExtensionLineCommentRepository _extensionLineCommentRepository;
        private readonly ISignatureRepository _signatureRepository;
        /// <summary>
        /// Cleared at the start of every response pass and refilled with any per-record error
        /// messages the server returns.
        /// </summary>
        private readonly IProcessingErrorRepository _processingErrorRepository;
        /// <summary>
        /// Transports the serialized JSON and returns the response that Send inspects.
        /// </summary>
        private readonly ITorvalixReplicationMessageReplicator _torvalixReplicationMessageReplicator;
        /// <summary>
        /// Gives access to the stored blob of a signature record; getSignature reads its bytes
        /// through it.
        /// </summary>
        private readonly IBlobExtensionFactory _blobExtensionFactory;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Localized strings used for the error description and for the processing-error alert.
        /// </summary>
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        /// <summary>
        /// Only stores dependencies. The dialog service, device service and error-code handler are
        /// passed to the base class, which exposes PageDialogService and DeviceService used later
        /// in this class.
        /// </summary>
        public ProjectSender(IProjectRepository projectRepository,
                             IPlotRepository plotRepository,
                             IPlotCommentRepository plotCommentRepository,
                             IElementRepository elementRepository,
                             IDeliveryRepository deliveryRepository,
                             IChecklistCopyRepository checklistCopyRepository,
                             IChecklistCopyLinkRepository checklistCopyLinkRepository,
                             IDeletedChecklistCopyLinkRepository deletedChecklistCopyLinkRepository,
                             IChecklistCopyLineRepository checklistCopyLineRepository,
                             IChecklistCopyLineDependencyRepository checklistCopyLineDependencyRepository,
                             IChecklistCopyLineCommentRepository checklistCopyLineCommentRepository,
                             IIssueRepository issueRepository,
                             IIssueLinkRepository issueLinkRepository,
                             IIssueCommentRepository issueCommentRepository,
                             ISettlementLineRepository settlementLineRepository,
                             ISettlementLineCommentRepository settlementLineCommentRepository,
                             IExtensionLineRepository extensionLineRepository,
                             IExtensionLineCommentRepository extensionLineCommentRepository,
                             ISignatureRepository signatureRepository,
                             IProcessingErrorRepository processingErrorRepository,
                             ITorvalixReplicationMessageReplicator torvalixReplicationMessageReplicator,
                             IBlobExtensionFactory blobExtensionFactory,
                             IPageDialogService pageDialogService,
                             IDeviceService deviceService,
                             IEventAggregator eventAggregator,
                             IReplicationMessageErrorCodeHandler replicationMessageErrorCodeHandler) : base(pageDialogService, deviceService, replicationMessageErrorCodeHandler)
        {
            _projectRepository = projectRepository;
            _plotRepository = plotRepository;
            _plotCommentRepository = plotCommentRepository;
            _elementRepository = elementRepository;
            _deliveryRepository = deliveryRepository;
            _checklistCopyRepository = checklistCopyRepository;
            _checklistCopyLinkRepository = checklistCopyLinkRepository;
            _deletedChecklistCopyLinkRepository = deletedChecklistCopyLinkRepository;
            _checklistCopyLineRepository = checklistCopyLineRepository;
            _checklistCopyLineDependencyRepository = checklistCopyLineDependencyRepository;
            _checklistCopyLineCommentRepository = checklistCopyLineCommentRepository;
            _issueRepository = issueRepository;
            _issueLinkRepository = issueLinkRepository;
            _issueCommentRepository = issueCommentRepository;
            _settlementLineRepository = settlementLineRepository;
            _settlementLineCommentRepository = settlementLineCommentRepository;
            _extensionLineRepository = extensionLineRepository;
            _extensionLineCommentRepository = extensionLineCommentRepository;
            _signatureRepository = signatureRepository;
            _processingErrorRepository = processingErrorRepository;
            _torvalixReplicationMessageReplicator = torvalixReplicationMessageReplicator;
            _blobExtensionFactory = blobExtensionFactory;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Sends the project named by item.RelatedEntityId. Every path that completes returns true,
        /// including when the project no longer exists and when the server reports an error.
        /// Exceptions from the replicator, decoding or deserialization are not caught here.
        /// </summary>
        public override async Task<bool> Send(IQueueItem item)
        {
            // A queue item whose project has been removed locally is treated as done, without
            // sending anything.
            if (!_projectRepository.TryGetById(item.RelatedEntityId, out var project))
                return true;

            // Plots and Elements hold only children that have something to send. The two link
            // lists cover checklist copies and issues attached directly to the project.
            var projectComposite = new ProjectComposite()
            {
                Project = project,
                Plots = getPlotComposites(project),
                Elements = getElementComposites(project),
                ChecklistCopyLinks = getChecklistCopyLinkComposites(LinkedToType.Project, project.SystemId),
                IssueLinks = getIssueLinkComposites(LinkedToType.Project, project.SystemId)
            };

            // The app-side composite is mapped to the shared replication type before serializing.
            // DateTimeZoneHandling.Utc makes the DateTime values in the JSON UTC values.
            var objectJson = JsonConvert.SerializeObject(projectComposite.Adapt<ReplicationObjects.ProjectComposite>(), new JsonSerializerSettings
            {
                DateParseHandling = DateParseHandling.DateTime,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc
            });

            // Company name, command and correlation id are taken unchanged from the queue item.
            var response = await _torvalixReplicationMessageReplicator.ProcessAsync(item.CompanyName, objectJson, item.Command, item.CorrelationId);
            if (response.IsResponseOk())
            {
                // ResponseDataJSON arrives as base64 text. It is decoded to bytes, read as UTF-8
                // and parsed into one ResponseData entry per record the server handled.
                var responseDataList = JsonConvert.DeserializeObject<IList<ResponseData>>(Encoding.UTF8.GetString(Convert.FromBase64String(response.ResponseDataJSON)), new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                // LastSentOn is set in local time and saved before the per-record flags are
                // cleared.
                project.LastSentOn = DateTime.Now;
                _projectRepository.Modify(project);

                processResponseData(project.SystemId, responseDataList);

                // DeviceService marshals the publish onto the main thread, so subscribers that
                // touch the UI run there.
                DeviceService.BeginInvokeOnMainThread(() => _eventAggregator.GetEvent<ProjectUpdated>().Publish());
            }
            else
            {
                // The error description is the localized project label, a space and the project
                // number, for example "<label> 1042" for project 1042.
                var description = _res.Project + " " + project.No;
                ProcessError(response, description);
            }

            return true;
        }

        /// <summary>
        /// Loads every plot of the project and keeps only those for which getPlotComposite returns
        /// a composite. ToList materializes the query before the nested repository calls inside the
        /// loop.
        /// </summary>
        private IList<PlotComposite> getPlotComposites(Project project)
        {
            var plotComposites = new List<PlotComposite>();

            foreach (var plot in _plotRepository.FindSet(x => x.ProjectId == project.SystemId).ToList())
            {
                var plotComposite = getPlotComposite(plot);
                if (plotComposite != null)
                    plotComposites.Add(plotComposite);
            }

            return plotComposites;
        }

        /// <summary>
        /// Same pattern as getPlotComposites, for elements. An element is kept only when it has
        /// checklist-copy or issue links to send.
        /// </summary>
        private IList<ElementComposite> getElementComposites(Project project)
        {
            var elementComposites = new List<ElementComposite>();

            foreach (var element in _elementRepository.FindSet(x => x.ProjectId == project.SystemId).ToList())
            {
                var elementComposite = getElementComposite(element);
                if (elementComposite != null)
                    elementComposites.Add(elementComposite);
            }

            return elementComposites;
        }

        /// <summary>
        /// Collects the plot's deliveries, dropping those for which getDeliveryComposite finds
        /// nothing to send.
        /// </summary>
        private IList<DeliveryComposite> getDeliveryComposites(Plot plot)
        {
            var deliveryComposites = new List<DeliveryComposite>();
            
            foreach (var delivery in _deliveryRepository.FindSet(x => x.PlotId == plot.SystemId).ToList())
            {
                var deliveryComposite = getDeliveryComposite(delivery);
                if (deliveryComposite != null)
                    deliveryComposites.Add(deliveryComposite);
            }

            return deliveryComposites;
        }

        /// <summary>
        /// Builds the checklist-copy links attached to one owner, given by type and id. It merges
        /// live links with deleted ones so that deletions reach the server through the same list. A
        /// link is kept when its own ModificationStatus is not None or when its checklist copy has
        /// something to send.
        /// </summary>
        private IList<ChecklistCopyLinkComposite> getChecklistCopyLinkComposites(LinkedToType linkedToType, Guid? linkedToId)
        {
            var checklistCopyLinkComposites = new List<ChecklistCopyLinkComposite>();

            var checklistCopyLinks = _checklistCopyLinkRepository.FindSet(x => x.LinkedToType == linkedToType && x.LinkedToId == linkedToId).ToList();
            var deletedChecklistCopyLinks = _deletedChecklistCopyLinkRepository.FindSet(x => x.LinkedToType == linkedToType && x.LinkedToId == linkedToId).ToList();

            // Deleted links are mapped into ChecklistCopyLink objects so the loop below handles
            // both kinds alike. Each keeps the ModificationStatus stored with the deleted record.
            checklistCopyLinks.AddRange(deletedChecklistCopyLinks.Adapt<IEnumerable<ChecklistCopyLink>>());

            foreach (var checklistCopyLink in checklistCopyLinks)
            {
                // The copy is loaded even for unchanged links because its number is always sent
                // with the link, and its subtree may hold changes.
                var checklistCopy = _checklistCopyRepository.GetById(checklistCopyLink.ChecklistCopyId);

                var checklistCopyComposite = getChecklistCopyComposite(checklistCopy);
                // Example: an unchanged link whose copy has one modified line still goes out,
                // because the copy composite is non-null. An unchanged link over an unchanged copy
                // is skipped.
                if (checklistCopyLink.ModificationStatus != ModificationStatus.None || checklistCopyComposite != null)
                    checklistCopyLinkComposites.Add(new ChecklistCopyLinkComposite
                    {
                        SystemId = checklistCopyLink.SystemId,
                        ChecklistCopyNo = checklistCopy.No,
                        ChecklistCopyComposite = checklistCopyComposite,
                        LastModified = checklistCopyLink.LastModified,
                        ModificationStatus = checklistCopyLink.ModificationStatus
                    });
            }

            return checklistCopyLinkComposites;
        }

        /// <summary>
        /// Collects the lines of one checklist copy, keeping only those that
        /// getChecklistCopyLineComposite does not reject.
        /// </summary>
        private IList<ChecklistCopyLineComposite> getChecklistCopyLineComposites(ChecklistCopy checklistCopy)
        {
            var checklistCopyLineComposites = new List<ChecklistCopyLineComposite>();

            foreach (var checklistCopyLine in _checklistCopyLineRepository.FindSet(x => x.ChecklistCopyId == checklistCopy.SystemId).ToList())
            {
                var checklistCopyLineComposite = getChecklistCopyLineComposite(checklistCopyLine);
                if (checklistCopyLineComposite != null)
                    checklistCopyLineComposites.Add(checklistCopyLineComposite);
            }
            
            return checklistCopyLineComposites;
        }

        /// <summary>
        /// Issue counterpart of getChecklistCopyLinkComposites. There is no deleted-link store
        /// here, so only live links are considered. A link is kept when it is modified itself or
        /// its issue has something to send.
        /// </summary>
        private IList<IssueLinkComposite> getIssueLinkComposites(LinkedToType linkedToType, Guid? linkedToId)
        {
            var issueLinkComposites = new List<IssueLinkComposite>();

            foreach (var issueLink in _issueLinkRepository.FindSet(x => x.LinkedToType == linkedToType && x.LinkedToId == linkedToId).ToList())
            {
                var issue = _issueRepository.GetById(issueLink.IssueId);

                var issueComposite = getIssueComposite(issue);
                if (issueLink.ModificationStatus != ModificationStatus.None || issueComposite != null)
                    issueLinkComposites.Add(new IssueLinkComposite
                    {
                        SystemId = issueLink.SystemId,
                        IssueNo = issue.No,
                        IssueComposite = issueComposite,
                        LastModified = issueLink.LastModified,
                        ModificationStatus = issueLink.ModificationStatus
                    });
            }

            return issueLinkComposites;            
        }

        /// <summary>
        /// Sends every settlement line of the plot with running totals instead of its own
        /// quantities. The three sums are taken over all lines of the plot that share its
        /// BaseLineId and whose RecordingDate is empty or not later than its own. Each sum includes
        /// the line itself.
        /// </summary>
        private IList<SettlementLineComposite> getSettlementLineComposites(Plot plot)
        {
            var settlementLineComposites = new List<SettlementLineComposite>();

            var settlementLines = _settlementLineRepository.FindSet(x => x.PlotId == plot.SystemId).ToList();
            foreach (var settlementLine in settlementLines)
            {
                // Sum of pre-recording quantities, recording quantities, and production recording quantities
                // from all settlement lines from the same base line with the same or earlier recording date
                var settlementLineToSave = settlementLine.Adapt<SettlementLine>();
                settlementLineToSave.PreRecordingQuantity = settlementLines.Where(x => x.BaseLineId == settlementLine.BaseLineId
                                                                                  && (!x.RecordingDate.HasValue || x.RecordingDate <= settlementLine.RecordingDate))
                                                                           .Sum(x => x.PreRecordingQuantity);
                settlementLineToSave.RecordingQuantity = settlementLines.Where(x => x.BaseLineId == settlementLine.BaseLineId
                                                                               && (!x.RecordingDate.HasValue || x.RecordingDate <= settlementLine.RecordingDate))
                                                                        .Sum(x => x.RecordingQuantity);
                settlementLineToSave.ProductionRecordingQuantity = settlementLines.Where(x => x.BaseLineId == settlementLine.BaseLineId
                                                                                         && (!x.RecordingDate.HasValue || x.RecordingDate <= settlementLine.RecordingDate))
                                                                                  .Sum(x => x.ProductionRecordingQuantity);

                var settlementLineComposite = getSettlementLineComposite(settlementLineToSave);
                if (settlementLineComposite != null)
                    settlementLineComposites.Add(settlementLineComposite);
            }

            return settlementLineComposites;
        }

        /// <summary>
        /// Extension-line counterpart of getSettlementLineComposites. Lines are grouped by OptionId
        /// instead of BaseLineId, with the same date rule. Undated lines count toward every line of
        /// the option, and an undated line only sums undated lines.
        /// </summary>
        private IList<ExtensionLineComposite> getExtensionLineComposites(Plot plot)
        {
            var extensionLineComposites = new List<ExtensionLineComposite>();

            var extensionLines = _extensionLineRepository.FindSet(x => x.PlotId == plot.SystemId).ToList();
            foreach (var extensionLine in extensionLines)
            {
                // Sum of pre-recording quantities, recording quantities, and production recording quantities
                // from all extension lines from the same option with the same or earlier recording date
                var extensionLineToSave = extensionLine.Adapt<ExtensionLine>();
                extensionLineToSave.PreRecordingQuantity = extensionLines.Where(x => x.OptionId == extensionLine.OptionId
                                                                                && (!x.RecordingDate.HasValue || x.RecordingDate <= extensionLine.RecordingDate))
                                                                         .Sum(x => x.PreRecordingQuantity);
                extensionLineToSave.RecordingQuantity = extensionLines.Where(x => x.OptionId == extensionLine.OptionId
                                                                             && (!x.RecordingDate.HasValue || x.RecordingDate <= extensionLine.RecordingDate))
                                                                      .Sum(x => x.RecordingQuantity);
                extensionLineToSave.ProductionRecordingQuantity = extensionLines.Where(x => x.OptionId == extensionLine.OptionId
                                                                                       && (!x.RecordingDate.HasValue || x.RecordingDate <= extensionLine.RecordingDate))
                                                                                .Sum(x => x.ProductionRecordingQuantity);

                var extensionLineComposite = getExtensionLineComposite(extensionLineToSave);
                if (extensionLineComposite != null)
                    extensionLineComposites.Add(extensionLineComposite);
            }

            return extensionLineComposites;
        }

        /// <summary>
        /// The plot's signature is looked up with the plot's own SystemId as its parent. The null
        /// check looks only at the signature and the child lists; the plot row's own
        /// ModificationStatus plays no part, so a plot is sent only for what hangs under it.
        /// </summary>
        private PlotComposite getPlotComposite(Plot plot)
        {
            var plotComposite = new PlotComposite
            {
                Plot = plot,
                Signature = getSignature(plot.SystemId),
                Comments = getPlotComments(plot),
                Deliveries = getDeliveryComposites(plot),
                ChecklistCopyLinks = getChecklistCopyLinkComposites(LinkedToType.Plot, plot.SystemId),
                IssueLinks = getIssueLinkComposites(LinkedToType.Plot, plot.SystemId),
                SettlementLines = getSettlementLineComposites(plot),
                ExtensionLines = getExtensionLineComposites(plot)
            };

            if (plotComposite.Signature == null && plotComposite.Comments.IsNullOrEmpty() && plotComposite.Deliveries.IsNullOrEmpty()
                && plotComposite.ChecklistCopyLinks.IsNullOrEmpty() && plotComposite.IssueLinks.IsNullOrEmpty()
                && plotComposite.SettlementLines.IsNullOrEmpty() && plotComposite.ExtensionLines.IsNullOrEmpty())
                return null;

            return plotComposite;
        }

        /// <summary>
        /// An element is sent only for its links. Its own ModificationStatus is not part of the
        /// null check.
        /// </summary>
        private ElementComposite getElementComposite(Element element)
        {
            var elementComposite = new ElementComposite
            {
                Element = element,
                ChecklistCopyLinks = getChecklistCopyLinkComposites(LinkedToType.Element, element.SystemId),
                IssueLinks = getIssueLinkComposites(LinkedToType.Element, element.SystemId)
            };

            if (elementComposite.ChecklistCopyLinks.IsNullOrEmpty() && elementComposite.IssueLinks.IsNullOrEmpty())
                return null;

            return elementComposite;
        }

        /// <summary>
        /// A delivery is kept when the delivery itself is modified or when either buyer signature,
        /// any checklist-copy link or any issue link has something to send. Both signature ids are
        /// passed to getSignature, which matches them against a signature's ParentId.
        /// </summary>
        private DeliveryComposite getDeliveryComposite(Delivery delivery)
        {
            var deliveryComposite = new DeliveryComposite
            {
                Delivery = delivery,
                BuyerSignature = getSignature(delivery.BuyerSignatureId),
                SecondBuyerSignature = getSignature(delivery.SecondBuyerSignatureId),
                ChecklistCopyLinks = getChecklistCopyLinkComposites(LinkedToType.Delivery, delivery.SystemId),
                IssueLinks = getIssueLinkComposites(LinkedToType.Delivery, delivery.SystemId)
            };

            if (deliveryComposite.Delivery.ModificationStatus == ModificationStatus.None && deliveryComposite.BuyerSignature == null
                && deliveryComposite.SecondBuyerSignature == null && deliveryComposite.ChecklistCopyLinks.IsNullOrEmpty() && deliveryComposite.IssueLinks.IsNullOrEmpty())
                return null;

            return deliveryComposite;
        }

        /// <summary>
        /// The Date of the loaded checklist copy is moved 12 hours later before sending. This
        /// happens before the null check, so it applies to every copy visited, including ones that
        /// are then not sent.
        /// </summary>
        private ChecklistCopyComposite getChecklistCopyComposite(ChecklistCopy checklistCopy)
        {
            checklistCopy.Date = checklistCopy.Date.AddHours(12);

            // The copy's signature is looked up with the copy's SystemId as parent.
            var checklistCopyComposite = new ChecklistCopyComposite
            {
                ChecklistCopy = checklistCopy,
                Signature = getSignature(checklistCopy.SystemId),
                ChecklistCopyLines = getChecklistCopyLineComposites(checklistCopy)
            };

            // The copy is left out only when it is unmodified, has no modified signature and has
            // no lines to send.
            if (checklistCopyComposite.ChecklistCopy.ModificationStatus == ModificationStatus.None && checklistCopyComposite.Signature == null && checklistCopyComposite.ChecklistCopyLines.IsNullOrEmpty())
                return null;

            return checklistCopyComposite;
        }

        /// <summary>
        /// Dependencies travel with the line but do not keep it on their own. A line with only
        /// modified dependencies and no other change is dropped.
        /// </summary>
        private ChecklistCopyLineComposite getChecklistCopyLineComposite(ChecklistCopyLine checklistCopyLine)
        {
            var checklistCopyLineComposite = new ChecklistCopyLineComposite
            {
                ChecklistCopyLine = checklistCopyLine,
                ChecklistCopyLineDependencies = getChecklistCopyLineDependencies(checklistCopyLine),
                Comments = getChecklistCopyLineComments(checklistCopyLine),
                IssueLinks = getIssueLinkComposites(LinkedToType.ChecklistCopyLine, checklistCopyLine.SystemId)
            };

            if (checklistCopyLineComposite.ChecklistCopyLine.ModificationStatus == ModificationStatus.None
                && checklistCopyLineComposite.Comments.IsNullOrEmpty() && checklistCopyLineComposite.IssueLinks.IsNullOrEmpty())
                return null;

            return checklistCopyLineComposite;
        }

        /// <summary>
        /// Like getChecklistCopyComposite, this moves SolutionDeadline 12 hours later on the loaded
        /// issue before the null check. Checklist-copy links attached to the issue are built with
        /// the same recursive builder.
        /// </summary>
        private IssueComposite getIssueComposite(Issue issue)
        {
            issue.SolutionDeadline = issue.SolutionDeadline.AddHours(12);

            var issueComposite = new IssueComposite
            {
                Issue = issue,
                Comments = getIssueComments(issue),
                ChecklistCopyLinks = getChecklistCopyLinkComposites(LinkedToType.Issue, issue.SystemId)
            };

            if (issueComposite.Issue.ModificationStatus == ModificationStatus.None && issueComposite.Comments.IsNullOrEmpty() && issueComposite.ChecklistCopyLinks.IsNullOrEmpty())
                return null;

            return issueComposite;
        }

        /// <summary>
        /// Receives the adapted copy that carries the running totals. It is dropped only when the
        /// line is unmodified and has no modified comments.
        /// </summary>
        private SettlementLineComposite getSettlementLineComposite(SettlementLine settlementLine)
        {
            var settlementLineComposite = new SettlementLineComposite
            {
                SettlementLine = settlementLine,
                Comments = getSettlementLineComments(settlementLine)
            };

            if (settlementLineComposite.SettlementLine.ModificationStatus == ModificationStatus.None && settlementLineComposite.Comments.IsNullOrEmpty())
                return null;

            return settlementLineComposite;
        }

        /// <summary>
        /// Extension-line counterpart of getSettlementLineComposite.
        /// </summary>
        private ExtensionLineComposite getExtensionLineComposite(ExtensionLine extensionLine)
        {
            var extensionLineComposite = new ExtensionLineComposite
            {
                ExtensionLine = extensionLine,
                Comments = getExtensionLineComments(extensionLine)
            };

            if (extensionLineComposite.ExtensionLine.ModificationStatus == ModificationStatus.None && extensionLineComposite.Comments.IsNullOrEmpty())
                return null;

            return extensionLineComposite;
        }

        /// <summary>
        /// Returns a signature to send, or null when the id fails IsNullOrEmpty, when no signature
        /// has that ParentId, or when the found signature's status is None. The blob bytes are read
        /// as UTF-8 text and sent as the Signature string.
        /// </summary>
        private TORVALIXSignature getSignature(Guid? parentId)
        {
            if (parentId.IsNullOrEmpty())
                return null;

            if (!_signatureRepository.TryGet(x => x.ParentId == parentId, out var signature) || signature.ModificationStatus == ModificationStatus.None)
                return null;

            var blobExtension = _blobExtensionFactory.GetBlobExtension(signature, _signatureRepository);

            return new TORVALIXSignature
            {
                ParentId = parentId,
                Signature = Encoding.UTF8.GetString(blobExtension.GetBlob()),
                LastModified = signature.LastModified,
                ModificationStatus = signature.ModificationStatus
            };
        }

        /// <summary>
        /// Only dependencies with status ModifiedLocal are sent. The acknowledgement for a line
        /// later resets all of its dependencies.
        /// </summary>
        private IList<ChecklistCopyLineDependency> getChecklistCopyLineDependencies(ChecklistCopyLine checklistCopyLine)
        {
            return _checklistCopyLineDependencyRepository.FindSet(x => x.ChecklistCopyLineId == checklistCopyLine.SystemId && x.ModificationStatus == ModificationStatus.ModifiedLocal).ToList();
        }

        /// <summary>
        /// Only comments still marked ModifiedLocal are sent. The comment-level cases of
        /// processResponseData reset them, matched on their CorrelationId.
        /// </summary>
        private IList<PlotComment> getPlotComments(Plot plot)
        {
            return _plotCommentRepository.FindSet(x => x.PlotId == plot.SystemId && x.ModificationStatus == ModificationStatus.ModifiedLocal).ToList();
        }

        private IList<ChecklistCopyLineComment> getChecklistCopyLineComments(ChecklistCopyLine checklistCopyLine)
        {
            return _checklistCopyLineCommentRepository.FindSet(x => x.ChecklistCopyLineId == checklistCopyLine.SystemId && x.ModificationStatus == ModificationStatus.ModifiedLocal).ToList();
        }

        private IList<IssueComment> getIssueComments(Issue issue)
        {
            return _issueCommentRepository.FindSet(x => x.IssueId == issue.SystemId && x.ModificationStatus == ModificationStatus.ModifiedLocal).ToList();
        }

        /// <summary>
        /// Comments are matched by BaseLineId, not by the line's own id. Every settlement line of
        /// the same base line therefore carries the same set of modified comments.
        /// </summary>
        private IList<SettlementLineComment> getSettlementLineComments(SettlementLine settlementLine)
        {
            return _settlementLineCommentRepository.FindSet(x => x.BaseLineId == settlementLine.BaseLineId && x.ModificationStatus == ModificationStatus.ModifiedLocal).ToList();
        }

        /// <summary>
        /// Matched by OptionId, so every extension line of the same option carries the same set of
        /// modified comments.
        /// </summary>
        private IList<ExtensionLineComment> getExtensionLineComments(ExtensionLine extensionLine)
        {
            return _extensionLineCommentRepository.FindSet(x => x.OptionId == extensionLine.OptionId && x.ModificationStatus == ModificationStatus.ModifiedLocal).ToList();
        }

        /// <summary>
        /// Applies the server's per-record answers. For most tables a record's flag is reset to
        /// None only when its stored LastModified equals the one echoed back; both sides pass
        /// through ToUniversalTime().TruncateSeconds() first. A record edited locally after the
        /// send no longer matches, so it stays flagged and goes out again next time.
        /// </summary>
        private void processResponseData(Guid? projectId, IList<ResponseData> responseDataList)
        {
            // All processing errors are deleted, not only those of this project. This makes the
            // check at the end reflect only this response.
            _processingErrorRepository.DeleteAll();

            foreach (var responseData in responseDataList)
            {
                switch (responseData.Table)
                {
                    // A Plot answer acknowledges the plot's signature, whose ParentId equals the
                    // correlation id. The plot row itself is not changed.
                    case TableId.Plot:
                        if (_signatureRepository.TryGet(x => x.ParentId == responseData.CorrelationId, out var plotSignature)
                            && plotSignature.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                        {
                            plotSignature.ModificationStatus = ModificationStatus.None;
                            _signatureRepository.Modify(plotSignature);
                        }
                        break;
                    // Modify is called even when the timestamps differ; in that case the delivery
                    // keeps its status.
                    case TableId.Delivery:
                        if (_deliveryRepository.TryGetById(responseData.CorrelationId, out var delivery))
                        {
                            if (delivery.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                                delivery.ModificationStatus = ModificationStatus.None;
                            _deliveryRepository.Modify(delivery);
                        }
                       break;
                    // Plot comments are found by their CorrelationId field and reset without a
                    // timestamp check.
                    case TableId.PlotComment:
                        if (_plotCommentRepository.TryGet(x => x.CorrelationId == responseData.CorrelationId, out var plotComment))
                        {
                            plotComment.ModificationStatus = ModificationStatus.None;
                            _plotCommentRepository.Modify(plotComment);
                        }
                        break;
                    // The server-assigned number is read from the first element of Key and stored
                    // even when the timestamps differ. The flag is reset only when they match.
                    case TableId.ChecklistCopy:
                        if (_checklistCopyRepository.TryGetById(responseData.CorrelationId, out var checklistCopy))
                        {
                           checklistCopy.No = ((object[]) responseData.Key)[0].ToString();

                           if (checklistCopy.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                                checklistCopy.ModificationStatus = ModificationStatus.None;

                           _checklistCopyRepository.Modify(checklistCopy);
                        }
                        break;
                    // On a match, the line and every dependency of it are reset, including
                    // dependencies that were not in the sent ModifiedLocal set. Without a match
                    // nothing is saved.
                    case TableId.ChecklistCopyLine:
                        if (_checklistCopyLineRepository.TryGetById(responseData.CorrelationId, out var checklistCopyLine))
                        {
                            if (checklistCopyLine.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                            {
                                checklistCopyLine.ModificationStatus = ModificationStatus.None;
                                _checklistCopyLineRepository.Modify(checklistCopyLine);

                                var checklistCopyLineDependencies = _checklistCopyLineDependencyRepository.FindSet(x => x.ChecklistCopyLineId == checklistCopyLine.SystemId).ToList();
                                checklistCopyLineDependencies.ForEach(x => x.ModificationStatus = ModificationStatus.None);
                                _checklistCopyLineDependencyRepository.ModifySet(checklistCopyLineDependencies);
                            }
                        }
                        break;
                    // The id is looked up among live links first. If it is not found there, or its
                    // timestamp differs, the deleted-link store is tried with the same id. A
                    // confirmed deleted link is removed outright instead of being flagged.
                    case TableId.ChecklistCopyLink:
                        if (_checklistCopyLinkRepository.TryGetById(responseData.CorrelationId, out var checklistCopyLink)
                            && checklistCopyLink.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                        {
                            checklistCopyLink.ModificationStatus = ModificationStatus.None;
                            _checklistCopyLinkRepository.Modify(checklistCopyLink);
                        }
                        else if (_deletedChecklistCopyLinkRepository.TryGetById(responseData.CorrelationId, out var deletedChecklistCopyLink))
                        {
                            if (deletedChecklistCopyLink.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                            {
                                _deletedChecklistCopyLinkRepository.Delete(deletedChecklistCopyLink);
                            }
                        }
                        break;
                    // Same handling as ChecklistCopy: the number from Key is always stored, and
                    // the status is reset only on a timestamp match.
                    case TableId.Issue:
                        if (_issueRepository.TryGetById(responseData.CorrelationId, out var issue))
                        {
                            issue.No = ((object[])responseData.Key)[0].ToString();

                            if (issue.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                                issue.ModificationStatus = ModificationStatus.None;

                            _issueRepository.Modify(issue);
                        }
                        break;
                    // Issue links are saved only on a timestamp match. Otherwise the loaded link
                    // is left as it is.
                    case TableId.IssueLink:
                        if (_issueLinkRepository.TryGetById(responseData.CorrelationId, out var issueLink))
                        {
                            if (issueLink.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                            {
                                issueLink.ModificationStatus = ModificationStatus.None;
                                _issueLinkRepository.Modify(issueLink);
                            }
                        }
                        break;
                    // Answers under this table id are applied to comments. Checklist-copy-line
                    // comments are tried first by CorrelationId, then issue comments. No timestamp
                    // check is made.
                    case TableId.ResponsibilityCode:
                        if (_checklistCopyLineCommentRepository.TryGet(x => x.CorrelationId == responseData.CorrelationId, out var checklistCopyLineComment))
                        {
                            checklistCopyLineComment.ModificationStatus = ModificationStatus.None;
                            _checklistCopyLineCommentRepository.Modify(checklistCopyLineComment);
                        }
                        else if (_issueCommentRepository.TryGet(x => x.CorrelationId == responseData.CorrelationId, out var issueComment))
                        {
                            issueComment.ModificationStatus = ModificationStatus.None;
                            _issueCommentRepository.Modify(issueComment);
                        }
                        break;
                    // A non-empty Message means the server refused the line; it is logged and the
                    // line keeps its status. Otherwise Key[0] must parse as an int. That value
                    // becomes LineNo and the status is reset on a timestamp match. If parsing
                    // fails, nothing is saved.
                    case TableId.SettlementLine:
                        if (_settlementLineRepository.TryGetById(responseData.CorrelationId, out var settlementLine))
                        {
                            if (!responseData.Message.IsNullOrEmpty())
                            {
                                logProcessingError(projectId, responseData);
                            } 
                            else if (int.TryParse(((object[])responseData.Key)[0].ToString(), out var lineNo))
                            {
                                settlementLine.LineNo = lineNo;

                                if (settlementLine.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                                    settlementLine.ModificationStatus = ModificationStatus.None;

                                _settlementLineRepository.Modify(settlementLine);
                            }
                        }
                        break;
                    // Settlement line comments are reset by CorrelationId without a timestamp
                    // check.
                    case TableId.SettlementLineComment:
                        if (_settlementLineCommentRepository.TryGet(x => x.CorrelationId == responseData.CorrelationId, out var settlementLineComment))
                        {
                            settlementLineComment.ModificationStatus = ModificationStatus.None;
                            _settlementLineCommentRepository.Modify(settlementLineComment);
                        }
                        break;
                    // As with settlement lines, a message is logged and leaves the line flagged.
                    // Extension lines receive no number from Key.
                    case TableId.ExtensionLine:
                        if (_extensionLineRepository.TryGetById(responseData.CorrelationId, out var extensionLine))
                        {
                            if (!responseData.Message.IsNullOrEmpty())
                            {
                                logProcessingError(projectId, responseData);
                            }
                            else if (extensionLine.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                            {
                                extensionLine.ModificationStatus = ModificationStatus.None;
                                _extensionLineRepository.Modify(extensionLine);
                            }
                        }
                        break;
                    // Extension line comments are reset by CorrelationId without a timestamp
                    // check.
                    case TableId.ExtensionLineComment:
                        if (_extensionLineCommentRepository.TryGet(x => x.CorrelationId == responseData.CorrelationId, out var extensionLineComment))
                        {
                            extensionLineComment.ModificationStatus = ModificationStatus.None;
                            _extensionLineCommentRepository.Modify(extensionLineComment);
                        }
                        break;
                    // Reuses the plotSignature variable declared in the Plot case, since both
                    // cases share the switch block's scope. The logic is the same: the signature
                    // whose ParentId is the correlation id is reset on a timestamp match.
                    case TableId.Signature:
                        if (_signatureRepository.TryGet(x => x.ParentId == responseData.CorrelationId, out plotSignature)
                            && plotSignature.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                        {
                            plotSignature.ModificationStatus = ModificationStatus.None;
                            _signatureRepository.Modify(plotSignature);
                        }
                        break;
                }
            }

            // Any row here was logged during this pass, because the table was emptied at the
            // start. The alert is started on the main thread and not awaited.
            if (_processingErrorRepository.FindAll().FirstOrDefault() != null)
                DeviceService.BeginInvokeOnMainThread(() => PageDialogService.DisplayAlertAsync(_res.Warning, _res.msgProcessingError, _res.OK));
        }

        /// <summary>
        /// Stores one refused record with its project, correlation id, table and server message.
        /// The end of processResponseData checks these rows to decide on the alert.
        /// </summary>
        private void logProcessingError(Guid? projectId, ResponseData responseData)
        {
            var processingError = new ProcessingError
            {
                ProjectId = projectId,
                CorrelationId = responseData.CorrelationId,
                Table = responseData.Table,
                Message = responseData.Message
            };

            _processingErrorRepository.Insert(processingError);
        }
    }
}
