/*
 * Stages checklist option values from a common-data composite for the shared puller base.
 * PullAsync does no work, so the only source of EntityList is SetCommonDataComposite, and the base
 * handles saving.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Replicator.ItemReplicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators.CommonData
{
    public class ChecklistOptionValueReplicator : CommonDataPullerBase<ChecklistOptionValue>, IChecklistOptionValueReplicator
    {
        public override bool ShouldBeReplicated { get; set; } = true;

        public ChecklistOptionValueReplicator(IChecklistOptionValueRepository checklistOptionValueRepository, ILoggerService loggerService) : base(checklistOptionValueRepository, loggerService)
        {
        }

        public override string ItemsName => typeof(ChecklistOptionValue).Name;
        public override bool IsOptional => false;

        /// <summary>
        /// Completes immediately, because the data is handed over through SetCommonDataComposite
        /// rather than fetched.
        /// </summary>
        public override async Task PullAsync()
        {
            await Task.FromResult(true);
        }

        public void SetCommonDataComposite(CommonDataComposite commonDataComposite)
        {
            // Overwrites EntityList with the composite's ChecklistOptionValues; a null composite
            // or generated part throws.
            EntityList = commonDataComposite.GeneratedCommonDataComposite.ChecklistOptionValues;
        }
    }
}
