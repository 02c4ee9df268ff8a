/*
 * Adds lookup of a CostObject by its string code, either through Get or through TryGet with an out
 * result.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public partial interface IGeneratedCostObjectRepository : IRepository<CostObject>
    {
        CostObject Get(string code);
        bool TryGet(string code, out CostObject result);
    }
}
