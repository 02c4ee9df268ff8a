/*
 * Replaces a project's stored settlement quantities with those from a project data composite.
 * Deletion comes first and is unconditional, so a composite without a quantity collection still
 * clears the project's quantities and then returns. Otherwise the incoming collection is inserted.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using System;
using System.Linq;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class SettlementQuantityReplicator : ISettlementQuantityReplicator
    {
        private readonly ISettlementQuantityRepository _settlementQuantityRepository;

        public SettlementQuantityReplicator(ISettlementQuantityRepository settlementQuantityRepository)
        {
            _settlementQuantityRepository = settlementQuantityRepository;
        }

        public void FlushSettlementQuantities(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            var existingSettlementQuantities = _settlementQuantityRepository.FindSet(x => x.ProjectId == projectIdRefresh).ToList();
            _settlementQuantityRepository.DeleteSet(existingSettlementQuantities);

            // Only the insert is skipped on null; a non-null empty collection reaches the insert
            // with nothing to add.
            if (projectDataComposite.SettlementQuantities == null)
                return;

            _settlementQuantityRepository.InsertSet(projectDataComposite.SettlementQuantities);
        }
    }
}
