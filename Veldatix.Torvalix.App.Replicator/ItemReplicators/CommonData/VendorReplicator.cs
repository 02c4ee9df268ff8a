/*
 * Hands vendor entities to the common-data puller base through SetCommonDataComposite, which reads
 * them from a generated composite; PullAsync does nothing, so this class never fetches vendors
 * itself.
 */
using System.Threading.Tasks;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Base.App.Replicator.ItemReplicators;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Torvalix.App.Interface.Repositories;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators.CommonData
{
    public class VendorReplicator : CommonDataPullerBase<Vendor>, IVendorReplicator
    {
        public override bool ShouldBeReplicated { get; set; } = true;

        /// <summary>
        /// Both dependencies go straight to the base constructor unchanged.
        /// </summary>
        public VendorReplicator(IVendorRepository vendorRepository, ILoggerService loggerService) : base(vendorRepository, loggerService)
        {
        }

        public override string ItemsName => typeof(Vendor).Name;

        public override bool IsOptional => false;


        public override async Task PullAsync()
        {
            await Task.FromResult(true);
        }

        public void SetCommonDataComposite(CommonDataComposite commonDataComposite)
        {
            // Calling this again replaces the previous list, and a null argument fails with
            // NullReferenceException when Vendors is read.
            EntityList = ((GeneratedCommonDataComposite)commonDataComposite).Vendors;
        }
    }
}
