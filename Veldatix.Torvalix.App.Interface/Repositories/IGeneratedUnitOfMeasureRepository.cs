/*
 * Adds lookup of a UnitOfMeasure by its string code, either through Get or through TryGet with an
 * out result.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public partial interface IGeneratedUnitOfMeasureRepository : IRepository<UnitOfMeasure>
    {
        UnitOfMeasure Get(string code);
        bool TryGet(string code, out UnitOfMeasure result);
    }
}
