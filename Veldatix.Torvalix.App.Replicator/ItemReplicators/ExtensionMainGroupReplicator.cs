/*
 * Replaces a project's stored extension main groups with the downloaded ones by deleting every row
 * with the project's id and then inserting the composite's list.
 */
namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    using Veldatix.Torvalix.App.Interface.Replicators;
    using Veldatix.Torvalix.App.Interface.Repositories;
    using Veldatix.Torvalix.App.Model.Models;
    using System;
    using System.Linq;

    public class ExtensionMainGroupReplicator : IExtensionMainGroupReplicator
    {
        private readonly IExtensionMainGroupRepository _extensionMainGroupRepository;

        public ExtensionMainGroupReplicator(IExtensionMainGroupRepository extensionMainGroupRepository)
        {
            _extensionMainGroupRepository = extensionMainGroupRepository;
        }

        public void FlushExtensionMainGroups(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            GeneratedProjectDataComposite generatedProjectDataComposite = projectDataComposite;

            var existingExtensionMainGroups = _extensionMainGroupRepository
                .FindSet(x => x.ProjectId == projectIdRefresh)
                .ToList();

            _extensionMainGroupRepository.DeleteSet(existingExtensionMainGroups);

            // The delete runs before this null check, so a null download leaves the project with
            // no main groups rather than keeping the old ones.
            if (generatedProjectDataComposite.ExtensionMainGroups == null)
            {
                return;
            }

            _extensionMainGroupRepository.InsertSet(generatedProjectDataComposite.ExtensionMainGroups);
        }
    }
}
