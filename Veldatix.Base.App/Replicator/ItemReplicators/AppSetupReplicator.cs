/*
 * Downloads the single app setup record and stores it as the only row in its repository. PullAsync
 * keeps the result in a field that SaveToRepository consumes once.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Localization;

namespace Veldatix.Base.App.Replicator.ItemReplicators
{
    public class AppSetupReplicator : IAppSetupReplicator
    {
        private readonly IAppSetupCommunicator _appSetupCommunicator;
        private readonly IAppSetupRepository _appSetupRepository;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        /// <summary>
        /// Holds the pulled setup between PullAsync and SaveToRepository; it is null before a pull
        /// and after a save.
        /// </summary>
        private AppSetup _appSetup;

        public AppSetupReplicator(IAppSetupCommunicator appSetupCommunicator, IAppSetupRepository appSetupRepository)
        {
            _appSetupCommunicator = appSetupCommunicator;
            _appSetupRepository = appSetupRepository;
        }

        public bool IsOptional => false;

        public string ItemsName => _res.AppSetup;

        public bool ShouldBeReplicated { get; set; }

        public async Task PullAsync()
        {
            _appSetup = await _appSetupCommunicator.GetAppSetupAsync();
        }

        public void SaveToRepository()
        {
            // The old row is removed first, so a null pull result leaves no setup stored.
            _appSetupRepository.DeleteAll();
            if (_appSetup == null)
            {
                return;
            }

            _appSetupRepository.Insert(_appSetup, InsertOptions.None);
            // Resetting the field means a second save without a new pull only deletes the stored
            // row.
            _appSetup = null;
        }
    }
}
