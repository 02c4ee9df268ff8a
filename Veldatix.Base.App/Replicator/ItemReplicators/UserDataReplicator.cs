/*
 * Queues user-related updates for the server: the app version, the time of the last common data
 * sync and client information. Each push goes ahead only when its feature toggle is on and the
 * stored app configuration uses the Claims identity provider. It then adds the configuration to
 * the normal-priority queue together with a command name.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.App.Service.FeatureToggles;
using System;

namespace Veldatix.Base.App.Replicator.ItemReplicators
{
    public class UserDataReplicator : IUserDataReplicator
    {
        private readonly IAppConfigRepository _appConfigRepository;
        /// <summary>
        /// Lazy, so the queue is only created when a push actually gets past its checks.
        /// </summary>
        private readonly Lazy<INormalPrioMessageQueue> _messageQueue;
        private readonly IBaseFeatureController _baseFeatureController;

        public UserDataReplicator(Lazy<INormalPrioMessageQueue> messageQueue,
            IAppConfigRepository appConfigRepository, IBaseFeatureController baseFeatureController)
        {
            _messageQueue = messageQueue;
            _appConfigRepository = appConfigRepository;
            _baseFeatureController = baseFeatureController;
        }

        public void PushAppVersion()
        {
            if (!_baseFeatureController.IsUpdateUserDataAvailable())
            {
                return;
            }

            var appConfig = _appConfigRepository.Get(false);
            if (appConfig.IdentityProviderType != IdentityProviderType.Claims)
            {
                return;
            }

            // The string names the command queued along with the configuration.
            _messageQueue.Value.AddToQueue(appConfig, "PushAppVersion");
        }

        public void PushLastCommonDataSync()
        {
            //  update timestamp of last common data sync
            var appConfig = _appConfigRepository.Get(false);
            // The timestamp is saved before the checks, so it is recorded locally even when
            // nothing is queued. DateTime.Now gives local time.
            appConfig.CommonDataLastSyncOn = DateTime.Now;
            _appConfigRepository.Flush();
            if (!_baseFeatureController.IsUpdateUserDataAvailable())
            {
                return;
            }

            if (appConfig.IdentityProviderType != IdentityProviderType.Claims)
            {
                return;
            }

            _messageQueue.Value.AddToQueue(appConfig, "PushLastCommonDataSync");
        }

        public void PushClientInformation()
        {
            if (!(_baseFeatureController.IsClientInformationGapSendingAvailable()))
            {
                return;
            }

            var appConfig = _appConfigRepository.Get(false);
            if (appConfig.IdentityProviderType != IdentityProviderType.Claims)
            {
                return;
            }

            _messageQueue.Value.AddToQueue(appConfig, "PushClientInformation");
        }
    }
}
