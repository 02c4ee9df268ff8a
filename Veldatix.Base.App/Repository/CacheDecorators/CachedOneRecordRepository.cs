/*
 * Holds the single row of a one-record table in memory and shares one instance of it. Get loads it
 * lazily: the first stored row, or a default entity inserted when the table is empty. Modify,
 * Reset and the action overload change that held instance in place, and then Flush writes it
 * through the wrapped repository. DeleteAll and Insert drop the held instance so the next Get
 * reloads it. TryGetAsReadonly reads the storage directly, bypassing both the held instance and
 * the wrapped repository.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Veldatix.Base.App.Repository.CacheDecorators
{
    public abstract class CachedOneRecordRepository<T> : IOneRecordRepository<T> where T : ModelBase, new()
    {
        private static readonly IEnumerable<PropertyInfo> _entityPropertyInfos =
            typeof(T).GetRuntimeProperties()
                .Where(x => (x.SetMethod?.IsPublic ?? false) &&
                            x.Name != nameof(ModelBase.Idx) &&
                            !Attribute.IsDefined(x, typeof(IgnoreAttribute)));

        private readonly IRepository<T> _entityRepository;
        private readonly ISqliteStorage _stor;
        private T _entity;
        private readonly object _lock = new object();

        protected CachedOneRecordRepository(IRepository<T> entityRepository, ISqliteStorage stor)
        {
            _entityRepository = entityRepository;
            _stor = stor;
        }

        public T Get()
        {
            T res;
            // Returns the held instance when there is one; otherwise loads it and stores it in
            // _entity.
            return (res = _entity) != null ? res : (_entity = getEntity());
        }

        public void Modify(T entity)
        {
            // Values are copied into the held instance rather than replacing it, so references
            // from earlier Get calls stay current.
            assign(Get(), entity);

            Flush();
        }

        public bool TryGetAsReadonly(out T readOnlyEntity)
        {
            // The table check comes first, so a missing table gives false and a default value
            // instead of a failing query.
            if (!_stor.Metadata.DoesTableExist<T>())
            {
                readOnlyEntity = default;
                return false;
            }

            readOnlyEntity = _stor.FindAll<T>().FirstOrDefault();

            return readOnlyEntity != null;
        }

        public void Modify(Action<T> modificationAction)
        {
            modificationAction(Get());

            Flush();
        }

        public void Reset()
        {
            // Copies the default values into the held instance and writes them; Idx is kept
            // because assign skips it.
            Modify(GetDefaultEntity());
        }

        public void Flush()
        {
            _entityRepository.Modify(Get());
        }

        protected virtual T GetDefaultEntity()
        {
            return new T();
        }

        public void DeleteAll()
        {
            _entity = null;
            _entityRepository.DeleteAll();
        }

        public void Insert(T entity)
        {
            // Clears the held instance and deletes all rows, so the new entity becomes the only
            // row and is loaded fresh on the next Get.
            DeleteAll();
            _entityRepository.Insert(entity);
        }

        public IEnumerable<T> FindAll()
        {
            return _entityRepository.FindAll();
        }

        private static void assign(T left, T right)
        {
            foreach (var p in _entityPropertyInfos)
            {
                var leftVal = p.GetValue(left);
                var rightVal = p.GetValue(right);

                if (Equals(leftVal, rightVal)) continue;

                p.SetValue(left, rightVal);
            }
        }

        private T getEntity()
        {
            // Rechecks _entity under the lock. On an empty table, the default entity is inserted
            // with UpdateIdx before it is returned.
            lock (_lock)
            {
                if (_entity != null) return _entity;

                var entity = _entityRepository.FindAll().FirstOrDefault();

                if (entity == null)
                {
                    entity = GetDefaultEntity();
                    _entityRepository.Insert(entity, InsertOptions.UpdateIdx);
                }

                return entity;
            }
        }
    }
}
