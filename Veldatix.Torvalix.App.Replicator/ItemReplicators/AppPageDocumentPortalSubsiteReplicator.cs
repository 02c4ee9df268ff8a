/*
 * Rebuilds one project's stored portal-subsite rows from a freshly pulled project composite, but
 * only when the page-document-types feature is available. The old rows are read, deleted as a set,
 * and then the composite's rows are inserted, so every flush replaces the project's rows rather
 * than merging them.
 */
using System;
using System.Linq;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.FeatureToggles;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class AppPageDocumentPortalSubsiteReplicator : IAppPageDocumentPortalSubsiteReplicator
    {
        private readonly IAppPageDocumentPortalSubsiteRepository _appPageDocumentPortalSubsiteRepository;
        private readonly IAppFeatureController _appFeatureController;

        public AppPageDocumentPortalSubsiteReplicator(
            IAppPageDocumentPortalSubsiteRepository appPageDocumentPortalSubsiteRepository,
            IAppFeatureController appFeatureController)
        {
            _appPageDocumentPortalSubsiteRepository = appPageDocumentPortalSubsiteRepository;
            _appFeatureController = appFeatureController;
        }

        public void FlushAppPageDocumentPortalSubsites(Guid? projectIdRefresh,
            ProjectDataComposite projectDataComposite)
        {
            // When the feature is off, stored rows stay untouched, neither deleted nor replaced.
            if (!_appFeatureController.IsAppPageDocumentTypesAvailable())
                return;

            var oldAppPageDocumentPortalSubsites = _appPageDocumentPortalSubsiteRepository
                .FindSet(x => x.ProjectId == projectIdRefresh).ToList();

            // Deleting before inserting keeps rows present in both sets from being stored twice.
            _appPageDocumentPortalSubsiteRepository.DeleteSet(oldAppPageDocumentPortalSubsites);

            _appPageDocumentPortalSubsiteRepository.InsertSet(projectDataComposite.AppPageDocumentPortalSubsites);
        }
    }
}
