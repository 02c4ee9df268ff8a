/*
 * Answers where an entity sits among projects, plots, elements, deliveries, lines, issues and
 * checklist copies, using only repository queries. Upward questions go through parentsOf, which
 * loads the entity a link names and returns its parent links; issues and checklist copy lines take
 * their parents from link tables, so they can have several. Project lookups search parents depth
 * first and stop at the first stored project; selfAndAncestors and GetDeepEntityIdsByType go
 * breadth first. Every walk marks entity ids as visited, so shared parents and link cycles are
 * handled once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using IDocumentUsageRepository = Veldatix.Torvalix.App.Interface.Repositories.IDocumentUsageRepository;

namespace Veldatix.Torvalix.App.BusinessLogic.Other
{
    /// <summary>
    /// Follows the links between the entities of a project: up from an entity to what it hangs under (a plot under its project,
    /// a delivery under its plot, an issue or checklist copy under what it is linked to) and down to the issues and checklist copies below it.
    /// </summary>
    public class LinkHelper : ILinkHelper
    {
        private readonly IProjectRepository _projectRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly IElementRepository _elementRepository;
        private readonly IDeliveryRepository _deliveryRepository;
        private readonly IIssueRepository _issueRepository;
        private readonly IIssueLinkRepository _issueLinkRepository;
        private readonly IChecklistCopyRepository _checklistCopyRepository;
        private readonly IChecklistCopyLinkRepository _checklistCopyLinkRepository;
        private readonly IChecklistCopyLineRepository _checklistCopyLineRepository;
        private readonly IChecklistTemplateVersionLineRepository _checklistTemplateVersionLineRepository;
        private readonly ISettlementLineRepository _settlementLineRepository;
        private readonly IExtensionLineRepository _extensionLineRepository;
        private readonly IGetOrderRepository _getOrderRepository;
        private readonly IApplicationRepository _applicationRepository;
        private readonly IDocumentLinkRepository _documentLinkRepository;
        private readonly IDocumentUsageRepository _documentUsageRepository;

        /// <summary>
        /// Only stores the repositories; the class keeps no other state, so every call reads
        /// current repository contents.
        /// </summary>
        public LinkHelper(IProjectRepository projectRepository, IPlotRepository plotRepository, IElementRepository elementRepository,
            IDeliveryRepository deliveryRepository, IIssueRepository issueRepository, IIssueLinkRepository issueLinkRepository,
            IChecklistCopyRepository checklistCopyRepository, IChecklistCopyLinkRepository checklistCopyLinkRepository,
            IChecklistCopyLineRepository checklistCopyLineRepository, IChecklistTemplateVersionLineRepository checklistTemplateVersionLineRepository,
            ISettlementLineRepository settlementLineRepository, IExtensionLineRepository extensionLineRepository,
            IGetOrderRepository getOrderRepository, IApplicationRepository applicationRepository,
            IDocumentLinkRepository documentLinkRepository, IDocumentUsageRepository documentUsageRepository)
        {
            _projectRepository = projectRepository;
            _plotRepository = plotRepository;
            _elementRepository = elementRepository;
            _deliveryRepository = deliveryRepository;
            _issueRepository = issueRepository;
            _issueLinkRepository = issueLinkRepository;
            _checklistCopyRepository = checklistCopyRepository;
            _checklistCopyLinkRepository = checklistCopyLinkRepository;
            _checklistCopyLineRepository = checklistCopyLineRepository;
            _checklistTemplateVersionLineRepository = checklistTemplateVersionLineRepository;
            _settlementLineRepository = settlementLineRepository;
            _extensionLineRepository = extensionLineRepository;
            _getOrderRepository = getOrderRepository;
            _applicationRepository = applicationRepository;
            _documentLinkRepository = documentLinkRepository;
            _documentUsageRepository = documentUsageRepository;
        }

        /// <summary>
        /// Tries the checklist copy's links in stored order and returns the first project any of
        /// them leads to, or null. The copy's own id is pre-marked as visited, so a path that leads
        /// back to it is abandoned.
        /// </summary>
        public Guid? TryGetProjectIdLinkedToChecklistCopy(Guid? checklistCopyId) =>
            firstProjectId(checklistCopyLinksOf(checklistCopyId), new HashSet<Guid?> { checklistCopyId });

        /// <summary>
        /// Same search from an issue's links. Example: issue A linked only to issue B, and B linked
        /// only back to A: B is visited, its parent A is already in the set, so the result is null
        /// instead of endless recursion.
        /// </summary>
        public Guid? TryGetProjectIdLinkedToIssue(Guid? issueId) =>
            firstProjectId(issueLinksOf(issueId), new HashSet<Guid?> { issueId });

        /// <summary>
        /// Rows whose ParentType string does not parse as a LinkedToType are skipped; alias names
        /// parse too, so "VELDATIX_PLOT" becomes Plot. Rows are loaded with ToList before parsing.
        /// </summary>
        public Guid? TryGetProjectIdLinkedToDocument(Guid? documentId) =>
            firstProjectId(_documentLinkRepository.FindSet(x => x.DocumentId == documentId).ToList()
                .Where(x => Enum.TryParse<LinkedToType>(x.ParentType, out _))
                .Select(x => new LinkedTo(Enum.Parse<LinkedToType>(x.ParentType), x.ParentId)), new HashSet<Guid?>());

        /// <summary>
        /// Null when no usage has that id; otherwise the search starts at the one link the usage
        /// stores.
        /// </summary>
        public Guid? TryGetProjectIdLinkedToDocumentUsage(Guid? documentUsageId) =>
            _documentUsageRepository.TryGetById(documentUsageId, out var documentUsage)
                ? projectIdOf(new LinkedTo(documentUsage.LinkedToType, documentUsage.LinkedToId), new HashSet<Guid?>())
                : null;

        /// <summary>
        /// Alias types share values with their targets (PlotReport is Plot), so they take the same
        /// case; GetOrderLines, ChecklistTemplateVersionLine and ids not found give null, which
        /// parentsOf turns into no parents.
        /// </summary>
        public ModelBase TryGetLinkedToEntity(LinkedTo link)
        {
            switch (link.LinkedToType)
            {
                case LinkedToType.Project: return _projectRepository.TryGetById(link.LinkedToId, out var project) ? project : null;
                case LinkedToType.Plot: return _plotRepository.TryGetById(link.LinkedToId, out var plot) ? plot : null;
                case LinkedToType.Element: return _elementRepository.TryGetById(link.LinkedToId, out var element) ? element : null;
                case LinkedToType.Delivery: return _deliveryRepository.TryGetById(link.LinkedToId, out var delivery) ? delivery : null;
                case LinkedToType.Issue: return _issueRepository.TryGetById(link.LinkedToId, out var issue) ? issue : null;
                case LinkedToType.ChecklistCopyLine: return _checklistCopyLineRepository.TryGetById(link.LinkedToId, out var line) ? line : null;
                case LinkedToType.SettlementLine: return _settlementLineRepository.TryGetById(link.LinkedToId, out var settlementLine) ? settlementLine : null;
                case LinkedToType.ExtensionLine: return _extensionLineRepository.TryGetById(link.LinkedToId, out var extensionLine) ? extensionLine : null;
                case LinkedToType.GetOrder: return _getOrderRepository.TryGetById(link.LinkedToId, out var getOrder) ? getOrder : null;
                default: return null;
            }
        }

        /// <summary>
        /// Returns the first of the given links or their ancestors, in breadth-first order, that
        /// has a RegistrationDrawings document usage, so a delivery with its own drawings wins over
        /// its plot and the plot over its project. Gives LinkedTo's default when none has any.
        /// </summary>
        public LinkedTo GetLinkedToContainingRegistrationDocuments(IList<LinkedTo> links) =>
            selfAndAncestors(links).FirstOrDefault(link => _documentUsageRepository.Exists(x =>
                x.LinkedToType == link.LinkedToType && x.LinkedToId == link.LinkedToId && x.Usage == DocumentUsageType.RegistrationDrawings));

        /// <summary>
        /// Collects ids of issues (T is Issue) or checklist copies (T is ChecklistCopy) at or below
        /// the entity; for any other T the walk runs but the list stays empty. Deliveries are
        /// searched only when includingDeliveries is true.
        /// </summary>
        public IEnumerable<Guid?> GetDeepEntityIdsByType<T>(ISystemId entity, bool includingDeliveries)
        {
            var found = new List<Guid?>();
            var visited = new HashSet<Guid?>();
            var toVisit = new Queue<LinkedTo>();
            // The entity's runtime class name must be a LinkedToType name, since Enum.Parse throws
            // otherwise.
            toVisit.Enqueue(new LinkedTo(Enum.Parse<LinkedToType>(entity.GetType().Name), entity.SystemId));
            while (toVisit.Any())
            {
                var link = toVisit.Dequeue();
                // Visited is keyed by id alone, so an entity reached again by any route is not
                // expanded twice.
                if (!visited.Add(link.LinkedToId))
                {
                    continue;
                }

                foreach (var child in childrenOf(link, includingDeliveries))
                {
                    toVisit.Enqueue(child);
                }

                // Issues linked here are recorded and also queued, so issues linked to those
                // issues are found too.
                foreach (var issueId in _issueLinkRepository.FindSet(x => x.LinkedToType == link.LinkedToType && x.LinkedToId == link.LinkedToId).Select(x => x.IssueId).ToList())
                {
                    if (typeof(T) == typeof(Issue) && !found.Contains(issueId))
                    {
                        found.Add(issueId);
                    }
                    toVisit.Enqueue(new LinkedTo(LinkedToType.Issue, issueId));
                }

                // Checklist copies are recorded but not queued; their lines are queued, so issues
                // and copies linked to those lines are reached.
                foreach (var checklistCopyId in _checklistCopyLinkRepository.FindSet(x => x.LinkedToType == link.LinkedToType && x.LinkedToId == link.LinkedToId).Select(x => x.ChecklistCopyId).ToList())
                {
                    if (typeof(T) == typeof(ChecklistCopy) && !found.Contains(checklistCopyId))
                    {
                        found.Add(checklistCopyId);
                    }
                    foreach (var lineId in _checklistCopyLineRepository.FindSet(x => x.ChecklistCopyId == checklistCopyId).Select(x => x.SystemId).ToList())
                    {
                        toVisit.Enqueue(new LinkedTo(LinkedToType.ChecklistCopyLine, lineId));
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Pairs owning project id with entity id for every stored project, plot, element,
        /// delivery, buyer signature, issue, checklist copy and copy line, template version line,
        /// settlement line, extension line, get order and application; a project pairs with its own
        /// id.
        /// </summary>
        public HashSet<ProjectEntity> GetLinkedToEntities()
        {
            var entities = new HashSet<ProjectEntity>();
            entities.UnionWith(_projectRepository.FindAll().Select(x => new ProjectEntity(x.SystemId, x.SystemId)));
            entities.UnionWith(_plotRepository.FindAll().Select(x => new ProjectEntity(x.ProjectId, x.SystemId)));
            entities.UnionWith(_elementRepository.FindAll().Select(x => new ProjectEntity(x.ProjectId, x.SystemId)));
            var deliveries = _deliveryRepository.FindAll().ToList();
            entities.UnionWith(deliveries.Select(x => new ProjectEntity(x.ProjectId, x.SystemId)));
            // Each delivery adds up to two signature ids under its project; null signatures are
            // dropped, so a delivery with one signature adds one.
            entities.UnionWith(deliveries.SelectMany(x => new[] { x.BuyerSignatureId, x.SecondBuyerSignatureId }, (x, signatureId) => new ProjectEntity(x.ProjectId, signatureId))
                .Where(x => x.EntityId != null));
            entities.UnionWith(_issueRepository.FindAll().Select(x => new ProjectEntity(x.ProjectId, x.SystemId)));
            var checklistCopies = _checklistCopyRepository.FindAll().ToList();
            entities.UnionWith(checklistCopies.Select(x => new ProjectEntity(x.ProjectId, x.SystemId)));
            var checklistCopyProjects = checklistCopies.ToDictionary(x => x.SystemId ?? Guid.Empty, x => x.ProjectId);
            // A line takes its checklist copy's project through the lookup above; a line whose
            // copy is not found gets a null project id.
            entities.UnionWith(_checklistCopyLineRepository.FindAll().Select(x =>
                new ProjectEntity(checklistCopyProjects.TryGetValue(x.ChecklistCopyId ?? Guid.Empty, out var projectId) ? projectId : null, x.SystemId)));
            // Template version lines carry no project, so they pair with null.
            entities.UnionWith(_checklistTemplateVersionLineRepository.FindAll().Select(x => new ProjectEntity(null, x.SystemId)));
            entities.UnionWith(_settlementLineRepository.FindAll().Select(x => new ProjectEntity(x.ProjectId, x.SystemId)));
            entities.UnionWith(_extensionLineRepository.FindAll().Select(x => new ProjectEntity(x.ProjectId, x.SystemId)));
            entities.UnionWith(_getOrderRepository.FindAll().Select(x => new ProjectEntity(x.ProjectId, x.SystemId)));
            entities.UnionWith(_applicationRepository.FindAll().Select(x => new ProjectEntity(x.ProjectId, x.SystemId)));
            return entities;
        }

        /// <summary>
        /// True when the link itself or any ancestor is a delivery; an issue linked to a delivery
        /// counts, a plot does not.
        /// </summary>
        public bool IsDescendantOfDelivery(LinkedTo link) =>
            selfAndAncestors(new[] { link }).Any(x => x.LinkedToType == LinkedToType.Delivery);

        /// <summary>The links themselves, then what they hang under, nearest first, each once.</summary>
        private IEnumerable<LinkedTo> selfAndAncestors(IEnumerable<LinkedTo> links)
        {
            // Lazy iterator: parents load only as the caller asks for more, so Any and
            // FirstOrDefault stop querying once answered.
            var visited = new HashSet<Guid?>();
            var toVisit = new Queue<LinkedTo>(links);
            while (toVisit.Any())
            {
                var link = toVisit.Dequeue();
                // Duplicate input links and ancestors shared by several links are yielded once, on
                // first reach.
                if (!visited.Add(link.LinkedToId))
                {
                    continue;
                }

                yield return link;
                foreach (var parent in parentsOf(link))
                {
                    toVisit.Enqueue(parent);
                }
            }
        }

        /// <summary>
        /// Non-project links are marked visited before their parents are searched; a link already
        /// in the set returns null at once, ending cycles and skipping entities already tried
        /// through a sibling.
        /// </summary>
        private Guid? projectIdOf(LinkedTo link, HashSet<Guid?> visited)
        {
            if (link.LinkedToType == LinkedToType.Project)
            {
                // Project links end the search without touching the visited set; one whose project
                // is not stored gives null, so the caller tries the next candidate.
                return _projectRepository.Exists(x => x.SystemId == link.LinkedToId) ? link.LinkedToId : null;
            }

            return visited.Add(link.LinkedToId) ? firstProjectId(parentsOf(link), visited) : null;
        }

        /// <summary>
        /// Select is lazy, so candidates after the first success are never searched.
        /// </summary>
        private Guid? firstProjectId(IEnumerable<LinkedTo> links, HashSet<Guid?> visited) =>
            links.Select(x => projectIdOf(x, visited)).FirstOrDefault(x => x != null);

        /// <summary>
        /// Plots, elements and get orders hang under a project; deliveries, settlement lines and
        /// extension lines under a plot.
        /// </summary>
        private IEnumerable<LinkedTo> parentsOf(LinkedTo link)
        {
            switch (TryGetLinkedToEntity(link))
            {
                case Plot plot: return new[] { new LinkedTo(LinkedToType.Project, plot.ProjectId) };
                case Element element: return new[] { new LinkedTo(LinkedToType.Project, element.ProjectId) };
                case Delivery delivery: return new[] { new LinkedTo(LinkedToType.Plot, delivery.PlotId) };
                case SettlementLine settlementLine: return new[] { new LinkedTo(LinkedToType.Plot, settlementLine.PlotId) };
                case ExtensionLine extensionLine: return new[] { new LinkedTo(LinkedToType.Plot, extensionLine.PlotId) };
                case GetOrder getOrder: return new[] { new LinkedTo(LinkedToType.Project, getOrder.ProjectId) };
                // An issue's parents are every link in its issue link rows, possibly several.
                case Issue issue: return issueLinksOf(issue.SystemId);
                // A copy line's parents are its checklist copy's links, passing over the copy,
                // which TryGetLinkedToEntity cannot load.
                case ChecklistCopyLine checklistCopyLine: return checklistCopyLinksOf(checklistCopyLine.ChecklistCopyId);
                default: return Enumerable.Empty<LinkedTo>();
            }
        }

        /// <summary>
        /// Only projects (plots and elements) and, when asked, plots (deliveries) have children
        /// here; issues and checklist copies come from the caller's link-table queries.
        /// </summary>
        private IEnumerable<LinkedTo> childrenOf(LinkedTo link, bool includingDeliveries)
        {
            switch (link.LinkedToType)
            {
                case LinkedToType.Project:
                    return _plotRepository.FindSet(x => x.ProjectId == link.LinkedToId).Select(x => new LinkedTo(LinkedToType.Plot, x.SystemId))
                        .Concat(_elementRepository.FindSet(x => x.ProjectId == link.LinkedToId).Select(x => new LinkedTo(LinkedToType.Element, x.SystemId)))
                        .ToList();
                // A plot without includingDeliveries fails this guard and falls to the empty
                // default.
                case LinkedToType.Plot when includingDeliveries:
                    return _deliveryRepository.FindSet(x => x.PlotId == link.LinkedToId).Select(x => new LinkedTo(LinkedToType.Delivery, x.SystemId)).ToList();
                default:
                    return Enumerable.Empty<LinkedTo>();
            }
        }

        private IEnumerable<LinkedTo> issueLinksOf(Guid? issueId) =>
            _issueLinkRepository.FindSet(x => x.IssueId == issueId).ToList().Select(x => new LinkedTo(x.LinkedToType, x.LinkedToId));

        private IEnumerable<LinkedTo> checklistCopyLinksOf(Guid? checklistCopyId) =>
            _checklistCopyLinkRepository.FindSet(x => x.ChecklistCopyId == checklistCopyId).ToList().Select(x => new LinkedTo(x.LinkedToType, x.LinkedToId));
    }
}
