/*
 * Combines the generated, base and Torvalix repositories for GetOrder and adds Delete and
 * DeleteSet, whose cascade flag is true unless the caller passes false.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public interface IGetOrderRepository : IGeneratedGetOrderRepository, IRepository<GetOrder>, ITorvalixRepository<GetOrder>
    {
        void Delete(GetOrder entity, bool cascade = true);
        void DeleteSet(IEnumerable<GetOrder> entities, bool cascade = true);
    }
}
