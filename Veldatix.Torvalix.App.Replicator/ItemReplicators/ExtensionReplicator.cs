/*
 * Replaces a project's stored extensions with the downloaded ones by deleting every row with the
 * project's id, then inserting the composite's list.
 */
namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    using Veldatix.Torvalix.App.Interface.Replicators;
    using Veldatix.Torvalix.App.Interface.Repositories;
    using Veldatix.Torvalix.App.Model.Models;
    using System;
    using System.Linq;

    public class ExtensionReplicator : IExtensionReplicator
    {
        private readonly IExtensionRepository _extensionRepository;

        public ExtensionReplicator(IExtensionRepository extensionRepository)
        {
            _extensionRepository = extensionRepository;
        }

        public void FlushExtensions(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            GeneratedProjectDataComposite generatedProjectDataComposite = projectDataComposite;

            var existingExtensions = _extensionRepository
                .FindSet(x => x.ProjectId == projectIdRefresh)
                .ToList();

            _extensionRepository.DeleteSet(existingExtensions);

            // A null list still leaves the project's extensions deleted, because the delete above
            // has already run.
            if (generatedProjectDataComposite.Extensions == null)
            {
                return;
            }

            _extensionRepository.InsertSet(generatedProjectDataComposite.Extensions);
        }
    }
}
