/*
 * Replaces a project's house models in the local repository with the ones from a fetched project
 * composite.
 */
using System;
using System.Linq;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class HouseModelReplicator : IHouseModelReplicator
    {
        private readonly IHouseModelRepository _houseModelRepository;

        public HouseModelReplicator(IHouseModelRepository houseModelRepository)
        {
            _houseModelRepository = houseModelRepository;
        }

        public void FlushHouseModels(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            // Every house model of the project is deleted whatever its modification status. If the
            // composite's HouseModels is null, the project is left with none.
            var modifiedNoneHouseModel = _houseModelRepository.FindSet(x => x.ProjectId == projectIdRefresh).ToList();
            _houseModelRepository.DeleteSet(modifiedNoneHouseModel);

            if (projectDataComposite.HouseModels == null)
                return;

            _houseModelRepository.InsertSet(projectDataComposite.HouseModels);
        }
    }
}
