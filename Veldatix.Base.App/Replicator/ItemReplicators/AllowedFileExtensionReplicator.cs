/*
 * Fetches the list of allowed file extensions from the server and replaces the locally stored set
 * with it. PullAsync asks the communicator only when document management is available and keeps
 * the result in _entityList. SaveToRepository reads that field, so it must run after PullAsync.
 * Saving always empties the repository first, so when nothing was pulled the local set ends up
 * empty.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.FeatureToggles;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.Shared.Model.Services;
using Microsoft.AppCenter;

namespace Veldatix.Base.App.Replicator.ItemReplicators
{
    public class AllowedFileExtensionReplicator : IAllowedFileExtensionReplicator
    {
        private readonly IAllowedFileExtensionRepository _allowedFileExtensionRepository;
        private readonly IAllowedFileExtensionCommunicator _allowedFileExtensionCommunicator;
        private readonly ILoggerService _loggerService;
        private readonly IBaseFeatureController _featureController;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        /// <summary>
        /// Shared between PullAsync and SaveToRepository. It stays null until a pull happens, and a
        /// later pull with the feature off leaves the last pulled list in place.
        /// </summary>
        private System.Collections.Generic.IEnumerable<AllowedFileExtension> _entityList;

        public AllowedFileExtensionReplicator(IAllowedFileExtensionRepository allowedFileExtensionRepository,
            IAllowedFileExtensionCommunicator allowedFileExtensionCommunicator, ILoggerService loggerService,
            IBaseFeatureController featureController)
        {
            _allowedFileExtensionRepository = allowedFileExtensionRepository;
            _allowedFileExtensionCommunicator = allowedFileExtensionCommunicator;
            _loggerService = loggerService;
            _featureController = featureController;
        }

        public bool IsOptional => false;

        public string ItemsName => _res.AllowedFileExtensions;

        public bool ShouldBeReplicated { get; set; }

        public async Task PullAsync()
        {
            if (_featureController.IsDocumentMgtAvailable())
            {
                _entityList = await _allowedFileExtensionCommunicator.GetAllowedFileExtensionsAsync();
            }
        }

        public void SaveToRepository()
        {
            // Deleting before the null check means a missing or empty result clears any extensions
            // stored by an earlier sync instead of keeping them.
            _allowedFileExtensionRepository.DeleteAll();
            if (_entityList != null && _entityList.Any())
            {
                // The count is logged before the insert, with the entity type as the subject of
                // the quantity event.
                _loggerService.Log(TelemetryEvent.Quantity(TelemetryEvent.Subjects.PersistEntities<AllowedFileExtension>(), _entityList.Count()));
                _allowedFileExtensionRepository.InsertSet(_entityList.ToListOrSelf(), InsertOptions.None);
            }
        }
    }
}
