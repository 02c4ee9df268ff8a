/*
 * Replaces the stored checklist links of one project with those in newly received project data,
 * and when the deliveries feature is off it also replaces the checklists themselves. The old links
 * are deleted first. That lets checklists no longer used by any link be removed before the
 * received checklists are stored. The nested comparer removes duplicate received checklists by
 * SystemId before they are inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class ChecklistLinkReplicator : IChecklistLinkReplicator
    {
        private readonly IChecklistRepository _checklistRepository;
        private readonly IChecklistLinkRepository _checklistLinkRepository;
        private readonly IAppFeatureController _appFeatureController;

        public ChecklistLinkReplicator(IChecklistRepository checklistRepository, IChecklistLinkRepository checklistLinkRepository, IAppFeatureController appFeatureController)
        {
            _checklistRepository = checklistRepository;
            _checklistLinkRepository = checklistLinkRepository;
            _appFeatureController = appFeatureController;
        }

        public void FlushChecklistLinks(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            // When deliveries are available, only the links are swapped, and stored and received
            // checklists are left as they are.
            if (_appFeatureController.IsDeliveriesAvailable())
            {
                flushChecklistLinks(projectIdRefresh, projectDataComposite);
                return;
            }

            // LinkedToIds could have been changed due to a new delivery point creation, therefor delete all for a project and save again
            var checklistLinks = _checklistLinkRepository
                .FindSet(x => x.LinkedToType == LinkedToType.Project && x.LinkedToId == projectIdRefresh)
                .ToList();
            // Collects each stored checklist that at least one of this project's links points to,
            // by scanning every stored checklist against the link list.
            var checklistIds = _checklistRepository
                .FindAll()
                .Where(x => checklistLinks.Any(y => y.ChecklistId == x.SystemId))
                .ToList();
            _checklistLinkRepository.DeleteSet(checklistLinks);
            // This runs after the links are deleted, so Exists only sees links that belong to
            // other owners. A checklist still linked elsewhere is kept, and one with no remaining
            // link is removed.
            foreach (var checklist in checklistIds)
            {
                if (!_checklistLinkRepository.Exists(x => x.ChecklistId == checklist.SystemId))
                {
                    _checklistRepository.Delete(checklist);
                }
            }

            _checklistRepository.DeleteSet(projectDataComposite.Checklists);
            // Distinct keeps the first checklist for each SystemId. Two received entries with the
            // same SystemId therefore insert a single row.
            _checklistRepository.InsertSet(projectDataComposite.Checklists.Distinct(new ChecklistComparer()));
            _checklistLinkRepository.InsertSet(projectDataComposite.ChecklistLinks);
        }

        private void flushChecklistLinks(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            var checklistLinks = _checklistLinkRepository
                .FindSet(x => x.LinkedToType == LinkedToType.Project && x.LinkedToId == projectIdRefresh)
                .ToList();
            _checklistLinkRepository.DeleteSet(checklistLinks);
            _checklistLinkRepository.InsertSet(projectDataComposite.ChecklistLinks);
        }

        /// <summary>
        /// Matches checklists on SystemId alone, and two null checklists compare as equal.
        /// </summary>
        internal class ChecklistComparer : IEqualityComparer<Checklist>
        {
            public bool Equals(Checklist x, Checklist y) => x?.SystemId == y?.SystemId;

            public int GetHashCode(Checklist checklist) => checklist.SystemId.GetHashCode();
        }
    }
}
