/*
 * Stages document-type records from a common-data composite for the shared puller base. PullAsync
 * fetches nothing, so EntityList is filled only by SetCommonDataComposite, and saving is left
 * entirely to the base.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Replicator.ItemReplicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators.CommonData
{
    public class AppPageDocumentTypeReplicator : CommonDataPullerBase<AppPageDocumentType>, IAppPageDocumentTypeReplicator
    {
        public override bool ShouldBeReplicated { get; set; } = true;

        public AppPageDocumentTypeReplicator(IAppPageDocumentTypeRepository appPageDocumentTypeRepository, ILoggerService loggerService) : base(appPageDocumentTypeRepository, loggerService)
        {
        }

        public override string ItemsName => typeof(AppPageDocumentType).Name;
        public override bool IsOptional => false;

        /// <summary>
        /// Finishes at once without any fetch or I/O, because the records arrive through
        /// SetCommonDataComposite.
        /// </summary>
        public override async Task PullAsync()
        {
            await Task.FromResult(true);
        }

        public void SetCommonDataComposite(CommonDataComposite commonDataComposite)
        {
            // Replaces EntityList with the composite's DocumentTypes; a null composite or a null
            // generated part throws here.
            EntityList = commonDataComposite.GeneratedCommonDataComposite.DocumentTypes;
        }
    }
}
