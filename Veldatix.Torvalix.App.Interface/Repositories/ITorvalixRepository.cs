/*
 * Generic repository contract for ModelBase types that adds IGetNavKey; plot, project and
 * settlement line repositories build on it.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public interface ITorvalixRepository<T> : IRepository<T>, IGetNavKey<T> where T : ModelBase
    {
    }
}
