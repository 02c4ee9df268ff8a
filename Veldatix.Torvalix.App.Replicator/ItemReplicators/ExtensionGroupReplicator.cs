/*
 * Replaces one project's stored extension groups with the received ones.
 */
using System;
using System.Linq;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class ExtensionGroupReplicator : IExtensionGroupReplicator
    {
        private readonly IExtensionGroupRepository _extensionGroupRepository;

        public ExtensionGroupReplicator(IExtensionGroupRepository extensionGroupRepository)
        {
            _extensionGroupRepository = extensionGroupRepository;
        }

        public void FlushExtensionGroups(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            var extensionGroups = _extensionGroupRepository.FindSet(x => x.ProjectId == projectIdRefresh).ToList();
            // Deletion happens before the null check. A null ExtensionGroups therefore leaves the
            // project with no stored extension groups, unlike a null delivery list, which keeps
            // the stored deliveries.
            _extensionGroupRepository.DeleteSet(extensionGroups);

            if (projectDataComposite.ExtensionGroups == null)
            {
                return;
            }

            _extensionGroupRepository.InsertSet(projectDataComposite.ExtensionGroups);
        }
    }
}
