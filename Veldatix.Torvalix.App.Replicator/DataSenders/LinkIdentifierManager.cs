/*
 * Builds a LinkIdentifier for a record from its link type and id. GetLinkIdentifier finds the
 * record in the repository for that type and asks the same repository, through IGetNavKey<T>, for
 * the record's key values. The repositories are injected as Lazy, so each is created only when a
 * lookup first needs it. An unsupported type or an id that is not found gives an identifier with
 * the type set and an empty key array.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects.Extensions;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using System;

namespace Veldatix.Torvalix.App.Replicator.DataSenders
{
    public class LinkIdentifierManager : ILinkIdentifierManager
    {
        /// <summary>
        /// Each repository is resolved on the first Value access, so a call for one link type
        /// creates only that type's repository.
        /// </summary>
        private readonly Lazy<IProjectRepository> _projectRepository;
        private readonly Lazy<IElementRepository> _elementRepository;
        private readonly Lazy<IPlotRepository> _plotRepository;
        private readonly Lazy<IIssueRepository> _issueRepository;
        private readonly Lazy<IChecklistCopyLineRepository> _checklistCopyLineRepository;
        private readonly Lazy<IGetOrderRepository> _getOrderRepository;

        public LinkIdentifierManager(
             Lazy<IProjectRepository> projectRepository,
             Lazy<IElementRepository> elementRepository,
             Lazy<IPlotRepository> plotRepository,
             Lazy<IIssueRepository> issueRepository,
             Lazy<IChecklistCopyLineRepository> checklistCopyLineRepository,
             Lazy<IGetOrderRepository> getOrderRepository)
        {
            _projectRepository = projectRepository;
            _elementRepository = elementRepository;
            _plotRepository = plotRepository;
            _issueRepository = issueRepository;
            _checklistCopyLineRepository = checklistCopyLineRepository;
            _getOrderRepository = getOrderRepository;
        }

        /// <summary>
        /// Six link types are handled: Project, Element, Plot, Issue, ChecklistCopyLine and
        /// GetOrder; TryGetById receives the nullable id as is.
        /// </summary>
        public LinkIdentifier GetLinkIdentifier(LinkedToType linkedToType, Guid? linkedToId)
        {
            // The empty array is kept when the type is not one of the handled cases or the record
            // is not found.
            var navKey = Array.Empty<object>();
            switch (linkedToType)
            {
                case LinkedToType.Project:
                    if (_projectRepository.Value.TryGetById(linkedToId, out Project project))
                    {
                        // Each repository must implement IGetNavKey<T> for its entity; otherwise
                        // the as cast yields null and this call throws a NullReferenceException.
                        navKey = (_projectRepository.Value as IGetNavKey<Project>).GetNavKey(project);
                    }
                    break;

                case LinkedToType.Element:
                    if (_elementRepository.Value.TryGetById(linkedToId, out Element element))
                    {
                        navKey = (_elementRepository.Value as IGetNavKey<Element>).GetNavKey(element);
                    }
                    break;

                case LinkedToType.Plot:
                    if (_plotRepository.Value.TryGetById(linkedToId, out Plot plot))
                    {
                        navKey = (_plotRepository.Value as IGetNavKey<Plot>).GetNavKey(plot);
                    }
                    break;

                case LinkedToType.Issue:
                    if (_issueRepository.Value.TryGetById(linkedToId, out Issue issue))
                    {
                        navKey = (_issueRepository.Value as IGetNavKey<Issue>).GetNavKey(issue);
                    }
                    break;

                case LinkedToType.ChecklistCopyLine:
                    if (_checklistCopyLineRepository.Value.TryGetById(linkedToId, out ChecklistCopyLine checklistCopyLine))
                    {
                        navKey = (_checklistCopyLineRepository.Value as IGetNavKey<ChecklistCopyLine>).GetNavKey(checklistCopyLine);
                    }
                    break;

                case LinkedToType.GetOrder:
                    if (_getOrderRepository.Value.TryGetById(linkedToId, out GetOrder getOrder))
                    {
                        navKey = (_getOrderRepository.Value as IGetNavKey<GetOrder>).GetNavKey(getOrder);
                    }
                    break;
            }
            // The link type is stored as its integer value alongside the key values.
            return new LinkIdentifier { LinkedToType = (int)linkedToType, KeyValues = navKey };
        }
    }
}
