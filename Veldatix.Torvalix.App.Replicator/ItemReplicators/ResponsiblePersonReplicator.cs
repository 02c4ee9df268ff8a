/*
 * Replaces the stored responsible persons of a project with those in a project data composite. The
 * stored records matching the project id are materialised into a list and deleted, whatever the
 * composite holds, and the incoming collection is then inserted. Unlike the room and quantity
 * replicators, this one does not check the incoming collection before insertion.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using System;
using System.Linq;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class ResponsiblePersonReplicator : IResponsiblePersonReplicator
    {
        private readonly IResponsiblePersonRepository _responsiblePersonRepository;

        public ResponsiblePersonReplicator(IResponsiblePersonRepository responsiblePersonRepository)
        {
            _responsiblePersonRepository = responsiblePersonRepository;
        }

        public void FlushResponsiblePersons(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            var existingResponsiblePersons = _responsiblePersonRepository.FindSet(x => x.ProjectId == projectIdRefresh).ToList();
            _responsiblePersonRepository.DeleteSet(existingResponsiblePersons);

            _responsiblePersonRepository.InsertSet(projectDataComposite.ResponsiblePersons);
        }
    }
}
