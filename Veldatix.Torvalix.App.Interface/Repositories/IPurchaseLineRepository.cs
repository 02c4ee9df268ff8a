/*
 * Repository contract for purchase lines, adding nothing to the base IRepository operations.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public interface IPurchaseLineRepository : IRepository<PurchaseLine>
    {
    }
}
