/*
 * Specializes the shared app-feature replicator for this app: the communicator, repository,
 * version calculator and logger go unchanged to the base constructor, and the only local behavior
 * is a fixed app name.
 */
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.Shared.Model.Features;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators.CommonData
{
    public class AppFeatureReplicator : Base.App.Replicator.ItemReplicators.AppFeatureReplicator, IAppFeatureReplicator
    {
        public AppFeatureReplicator(IAppFeatureCommunicator appFeatureCommunicator, IAppFeatureRepository appFeatureRepository, IFeatureVersionCalculator featureVersionCalculator, ILoggerService loggerService) : base(appFeatureCommunicator, appFeatureRepository, featureVersionCalculator, loggerService)
        {
        }
        /// <summary>
        /// Overrides the base's protected app name with the fixed text "TORVALIX".
        /// </summary>
        protected override string AppName => "TORVALIX";
    }
}
