using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using System.Collections.Generic;

namespace Veldatix.Base.App.Interface.Repositories
{
    /// <summary>
    /// A tracking repository requires all entites to have their Idx values set. 
    /// They can not be deduced because of tracking, this insert is faster
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ITrackingRepository<T> : IRepositoryBase<T> where T : ModelBase
    {
        /// <summary>
        /// Takes an IList rather than an IEnumerable, and every entity must already have its Idx
        /// set.
        /// </summary>
        void InsertSet(IList<T> entities, InsertOptions insertOptions = InsertOptions.None);
    }
}
