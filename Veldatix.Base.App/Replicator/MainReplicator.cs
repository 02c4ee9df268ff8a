/*
 * Coordinates user-triggered replication of common data, app features and document content. Each
 * pull first checks that the login is still valid and returns silently otherwise. A common-data
 * pull can refresh app features first, then pulls and saves common data and shows a success
 * notification. Saving runs on a thread-pool task that starts only after the pull has completed.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Localization;
using System;
using Veldatix.Base.Shared.Model.Services;
using System.Collections.Generic;

namespace Veldatix.Base.App.Replicator
{
    public class MainReplicator : IMainReplicator
    {
        private readonly ICommonDataReplicator _commonDataReplicator;
        private readonly IDocumentContentsReplicator _documentReplicator;
        private readonly IAuthorizationService _authorizationService;
        private readonly IAppFeatureReplicator _appFeatureReplicator;
        private readonly INotificationService _notificationService;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        internal int Set { get; set; }

        public MainReplicator(ICommonDataReplicator commonDataReplicator,
                              IAppFeatureReplicator appFeatureReplicator,
                              INotificationService notificationService,
                              IDocumentContentsReplicator documentReplicator,
                              IAuthorizationService authorizationService)
        {
            _commonDataReplicator = commonDataReplicator;
            _appFeatureReplicator = appFeatureReplicator;
            _notificationService = notificationService;
            _documentReplicator = documentReplicator;
            _authorizationService = authorizationService;
        }

        public virtual async Task PullCommonDataAsync(bool resetFilter = true)
        {
            // The public entry always refreshes app features before common data; subclasses can
            // call the protected overload with false to skip that step.
            await PullCommonDataAsync(true, resetFilter);
        }

        public async Task PullAppFeaturesAsync()
        {
            var checkStatus = await _authorizationService.IsAuthorizationStillValid();

            if (checkStatus != LoginCheckStatus.Valid)
            {
                return;
            }

            await _appFeatureReplicator.PullAsync();
            // Task.Run moves saving off the calling thread, and awaiting it makes the save finish
            // before this method completes.
            await Task.Run(() => _appFeatureReplicator.SaveToRepository());
        }

        public IEnumerable<ICommonDataItem> GetOptionalCommonDataItems()
        {
            return _commonDataReplicator.GetOptionalCommonDataItems();
        }

        public async Task PullContentAsync(IFileDownload download)
        {
            await _documentReplicator.PullContentAsync(download);
        }

        protected async Task PullCommonDataAsync(bool refreshAppfeatures, bool resetFilter)
        {
            var checkStatus = await _authorizationService.IsAuthorizationStillValid();

            if (checkStatus != LoginCheckStatus.Valid)
            {
                return;
            }
            
            if (refreshAppfeatures)
            {
                // The feature pull repeats the authorization check, so with refresh on the check
                // runs twice.
                await PullAppFeaturesAsync();
            }

            await _commonDataReplicator.PullAsync(resetFilter);
            await Task.Run(() => _commonDataReplicator.SaveToRepository());
            // Reached only when the pull and the save did not throw; title and text come from the
            // embedded resources.
            _notificationService.ShowNotification(_res.CommonData, _res.CommonDataUpdateSuccess);
        }
    }
}
