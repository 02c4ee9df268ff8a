/*
 * Provides two abstract repository bases over BaseRepositoryBase, one for ModelBase entities and
 * one for TrackableModelBase entities. Each adds a bulk InsertSet that passes straight to the
 * shared SQLite storage. The new() constraint lets derived repositories create empty entities, as
 * their TryGet misses do.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;

namespace Veldatix.Base.App.Repository.Repositories
{
    public abstract class RepositoryBase<T> : BaseRepositoryBase<T>, IRepository<T>
        where T : ModelBase, new()
    {
        protected RepositoryBase(ISqliteStorage stor) : base(stor)
        {
        }

        /// <summary>
        /// Virtual so a derived repository can add work around bulk inserts. InsertOptions defaults
        /// to None.
        /// </summary>
        public virtual void InsertSet(IEnumerable<T> entities, InsertOptions insertOptions = InsertOptions.None)
        {
            Stor.InsertSet(entities, insertOptions);
        }
    }

    public abstract class TrackingRepositoryBase<T> : BaseRepositoryBase<T>, ITrackingRepository<T>
        where T : TrackableModelBase, new()
    {
        protected TrackingRepositoryBase(ISqliteStorage stor) : base(stor)
        {
        }

        /// <summary>
        /// Takes an IList rather than an IEnumerable, unlike the untracked base. Otherwise it
        /// forwards to Stor.InsertSet in the same way.
        /// </summary>
        public virtual void InsertSet(IList<T> entities, InsertOptions insertOptions = InsertOptions.None)
        {
            Stor.InsertSet(entities, insertOptions);
        }
    }
}
