/*
 * Declares a per-type call that returns an untyped object array key for a given ModelBase entity.
 */
using Veldatix.Base.App.Model.BaseClasses;
using System.Linq.Expressions;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IGetNavKey<T> where T : ModelBase
    {
        object[] GetNavKey(T entity);
    }
}
