/*
 * Adds this app's own common-data pullers to the base common-data replicator, and after each
 * common-data pull gives the fetched composite to the replicators that accept it. The pull runs in
 * a fixed order. First the setup company is repaired from the access token. Then features are
 * pulled and saved, and then the base pull runs. Last, one composite is fetched for the configured
 * resource company and passed to every entry of `CommonDataReplicators` that implements
 * `ICommonDataCompositeReplicator`. The thirteen pullers are fixed at construction and returned as
 * one shared list.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Models;
using Veldatix.Torvalix.App.Interface.Communicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Prism;
using Prism.Ioc;

namespace Veldatix.Torvalix.App.Replicator
{
    /// <summary>
    /// Passes the shared dependencies to the base replicator and keeps the communicator, the
    /// feature replicator and the config repository for its own pull step.
    /// </summary>
    public class CommonDataReplicator : Base.App.Replicator.CommonDataReplicator, ICommonDataReplicator
    {
        private readonly ICommonDataCommunicator _commonDataCommunicator;
        private readonly IAppFeatureReplicator _appFeatureReplicator;
        private readonly IAppConfigRepository _appConfigRepository;
        
        /// <summary>
        /// Built once in the constructor and never changed afterwards, so each call to
        /// `GetAppCommonDataReplicators` returns this same instance.
        /// </summary>
        private readonly List<ICommonDataPuller> _allCommonDataPullers;

        public CommonDataReplicator(IAppFeatureController appFeatureController, 
            ILoggerService loggerService, 
            IAllowedFileExtensionReplicator allowedFileExtensionReplicator,
            IVersionReplicator versionReplicator,
            IAppSetupReplicator appSetupReplicator,
            IAppFeatureRepository featureRepository,
            IAppFeatureReplicator appFeatureReplicator,
            IUserDataReplicator userDataReplicator,
            IAppConfigRepository appConfigRepository,
            IVersionService versionService,
            ICommonDataCommunicator commonDataCommunicator,
            IAppPageDocumentTypeReplicator appPageDocumentTypeReplicator,
            IIssueTypeReplicator issueTypeReplicator,
            IChecklistReplicator checklistReplicator,
            IChecklistOptionValueReplicator checklistOptionValueReplicator,
            IChecklistTemplateVersionCompositeReplicator checklistTemplateVersionCompositeReplicator,
            IChecklistTemplateVersionReplicator checklistTemplateVersionReplicator,
            IChecklistTemplateVersionLineReplicator checklistTemplateVersionLineReplicator,
            IChecklistTemplateVersionLineDependencyReplicator checklistTemplateVersionLineDependencyReplicator,
            IChecklistTemplateVersionLineCommentReplicator checklistTemplateVersionLineCommentReplicator,
            ICostObjectReplicator costObjectReplicator,
            IVendorReplicator vendorReplicator,
            IUnitOfMeasureReplicator unitOfMeasureReplicator,
            ISetupReplicator setupReplicator) :
            base(appFeatureController, loggerService, allowedFileExtensionReplicator, versionReplicator, appSetupReplicator, featureRepository, userDataReplicator, appConfigRepository, versionService)
        {
            _commonDataCommunicator = commonDataCommunicator;
            _appConfigRepository = appConfigRepository;
            _appFeatureReplicator = appFeatureReplicator;

            // The pullers are listed in this order, and that is the order in which
            // `GetAppCommonDataReplicators` yields them.
            _allCommonDataPullers = new List<ICommonDataPuller>
            {
                appPageDocumentTypeReplicator,
                issueTypeReplicator,
                checklistReplicator,
                checklistOptionValueReplicator,
                checklistTemplateVersionCompositeReplicator,
                checklistTemplateVersionReplicator,
                checklistTemplateVersionLineReplicator,
                checklistTemplateVersionLineDependencyReplicator,
                checklistTemplateVersionLineCommentReplicator,
                costObjectReplicator,
                vendorReplicator,
                unitOfMeasureReplicator,
                setupReplicator
            };
        }

        /// <summary>
        /// Reads the repository again on every access instead of caching, so a company changed in
        /// the config is seen by the next pull.
        /// </summary>
        [CanBeNull]
        private AppConfig config => _appConfigRepository.Get(false);

        public override async System.Threading.Tasks.Task PullAsync(bool resetFilter)
        {
            
            // Fills in an empty setup company from the stored access token before anything is
            // pulled.
            Replicator.MainReplicator.TryFix();
            // Features are pulled and then saved before the base pull starts.
            await _appFeatureReplicator.PullAsync();
            _appFeatureReplicator.SaveToRepository();

            await base.PullAsync(resetFilter);
            // Fetches one composite for the configured resource company, after the base pull has
            // finished.
            var commonData = await _commonDataCommunicator.GetCommonDataAsync(config.ResourceCompany);
            foreach (var commonDataReplicator in CommonDataReplicators)
            {
                (commonDataReplicator as ICommonDataCompositeReplicator)?.SetCommonDataComposite(commonData);
            }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        protected override IEnumerable<ICommonDataPuller> GetAppCommonDataReplicators()
        {
            return _allCommonDataPullers;
        }
    }
}
