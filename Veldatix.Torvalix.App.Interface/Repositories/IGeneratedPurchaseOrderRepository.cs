/*
 * Adds lookup of a PurchaseOrder by its string no, either through Get or through TryGet with an
 * out result.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public partial interface IGeneratedPurchaseOrderRepository : IRepository<PurchaseOrder>
    {
        PurchaseOrder Get(string no);
        bool TryGet(string no, out PurchaseOrder result);
    }
}
