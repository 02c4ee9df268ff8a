/*
 * Adds bulk insertion to the base repository contract, taking any enumerable of entities, with
 * insert options defaulting to None.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using System.Collections.Generic;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IRepository<T> : IRepositoryBase<T> where T : ModelBase
    {
        void InsertSet(IEnumerable<T> entities, InsertOptions insertOptions = InsertOptions.None);
    }
}
