/*
 * Makes units of measure available to the common-data puller base: SetCommonDataComposite points
 * EntityList at the UnitOfMeasures collection of a generated composite, and PullAsync finishes at
 * once without reading anything.
 */
using System.Threading.Tasks;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Base.App.Replicator.ItemReplicators;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Torvalix.App.Interface.Repositories;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators.CommonData
{
    public class UnitOfMeasureReplicator : CommonDataPullerBase<UnitOfMeasure>, IUnitOfMeasureReplicator
    {
        public override bool ShouldBeReplicated { get; set; } = true;

        public UnitOfMeasureReplicator(IUnitOfMeasureRepository unitOfMeasureRepository, ILoggerService loggerService) : base(unitOfMeasureRepository, loggerService)
        {
        }

        /// <summary>
        /// Evaluated on each read and gives "UnitOfMeasure".
        /// </summary>
        public override string ItemsName => typeof(UnitOfMeasure).Name;

        public override bool IsOptional => false;


        /// <summary>
        /// Nothing is read here, so EntityList keeps whatever SetCommonDataComposite last assigned
        /// to it.
        /// </summary>
        public override async Task PullAsync()
        {
            await Task.FromResult(true);
        }

        public void SetCommonDataComposite(CommonDataComposite commonDataComposite)
        {
            EntityList = ((GeneratedCommonDataComposite)commonDataComposite).UnitOfMeasures;
        }
    }
}
