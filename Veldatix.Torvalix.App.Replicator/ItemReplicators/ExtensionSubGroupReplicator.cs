/*
 * Replaces a project's stored extension sub groups with the downloaded ones by deleting every row
 * with the project's id and then inserting the composite's list.
 */
namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    using Veldatix.Torvalix.App.Interface.Replicators;
    using Veldatix.Torvalix.App.Interface.Repositories;
    using Veldatix.Torvalix.App.Model.Models;
    using System;
    using System.Linq;

    public class ExtensionSubGroupReplicator : IExtensionSubGroupReplicator
    {
        private readonly IExtensionSubGroupRepository _extensionSubGroupRepository;

        public ExtensionSubGroupReplicator(IExtensionSubGroupRepository extensionSubGroupRepository)
        {
            _extensionSubGroupRepository = extensionSubGroupRepository;
        }

        public void FlushExtensionSubGroups(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            GeneratedProjectDataComposite generatedProjectDataComposite = projectDataComposite;

            var existingExtensionSubGroups = _extensionSubGroupRepository
                .FindSet(x => x.ProjectId == projectIdRefresh)
                .ToList();

            _extensionSubGroupRepository.DeleteSet(existingExtensionSubGroups);

            // The delete runs before this null check, so a null download leaves the project with
            // no sub groups instead of keeping the old ones.
            if (generatedProjectDataComposite.ExtensionSubGroups == null)
            {
                return;
            }

            _extensionSubGroupRepository.InsertSet(generatedProjectDataComposite.ExtensionSubGroups);
        }
    }
}
