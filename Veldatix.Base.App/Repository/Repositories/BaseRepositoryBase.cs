using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Extensions;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Veldatix.Base.App.Repository.Repositories
{
    /// <summary>
    /// Repository over ISqliteStorage. Entities implementing ISystemId are deleted by SystemId,
    /// others by Idx.
    /// </summary>
    public abstract class BaseRepositoryBase<T> : IRepositoryBase<T> where T : ModelBase, new()
    {
        protected readonly ISqliteStorage Stor;

        protected BaseRepositoryBase(ISqliteStorage stor)
        {
            Stor = stor;
        }

        public virtual void Insert(T entity, InsertOptions insertOptions = InsertOptions.None)
        {
            Stor.Insert(entity, insertOptions);
        }

        public T Get(Expression<Func<T, bool>> expr) => Stor.Get(expr);

        /// <summary>
        /// Get SINGLE entity by Idx
        /// </summary>
        /// <remarks>idx must be nullable</remarks>
        public T GetByIdx(int? idx) => GetById(idx);

        /// <summary>
        /// A null idx throws ArgumentNullException rather than returning nothing.
        /// </summary>
        public T GetById(int? idx)
        {
            if (!idx.HasValue)
            {
                throw new ArgumentNullException(nameof(idx));
            }

            Expression<Func<T, bool>> getExpr = e => e.Idx == idx;
            
            return Get(getExpr);
        }

        public T GetById(Guid? systemId)
        {
            if (!systemId.HasValue)
            {
                throw new ArgumentNullException(nameof(systemId));
            }

            // The cast sits inside the expression, so T is expected to implement ISystemId.
            Expression<Func<T, bool>> getExpr = e => ((ISystemId)e).SystemId == systemId;

            return Get(getExpr);
        }

        public T GetById(object id)
        {
            // Only Guid and int are accepted. A null throws ArgumentNullException, and any other
            // type such as long or string throws ArgumentException.
            switch (id)
            {
                case null:
                    throw new ArgumentNullException(nameof(id));
                case Guid gid:
                    {
                        T entity = GetById(gid); ;
                        return entity;
                    }
                case int iid:
                    {
                        T entity = GetById(iid);
                        return entity;
                    }
                default:
                    throw new ArgumentException($"{nameof(GetById)} is only usable with Guids or ints");
            }
        }

        /// <summary>
        /// Returns a single entity matching the predicate. If no entity found, as empty entity is returned with a state of <see cref="ModificationStatus.Pristine"/>
        /// </summary>
        /// <param name="expr"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool TryGet(Expression<Func<T, bool>> expr, out T entity)
        {
            // On a miss the out value is a new T, never null, so callers must check the return
            // value rather than the entity.
            entity = FindSet(expr).FirstOrDefault();
            if (entity != null)
            {
                return true;
            }

            entity = new T();
            return false;
        }

        public bool TryGetByIdx(int? idx, out T entity) => TryGetById(idx, out entity);

        /// <summary>
        /// Returns a single entity by id. If no entity found, as empty entity is returned with a state of <see cref="ModificationStatus.Pristine"/>
        /// </summary>
        /// <param name="systemId"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        /// <exception cref="VeldatixDatabaseError"></exception>
        public bool TryGetById(Guid? systemId, out T entity)
        {
            // SingleOrDefault throws when more than one row shares the SystemId. A null id gives
            // false and a new T.
            entity = systemId.HasValue ? FindSet(x => ((ISystemId)x).SystemId == systemId).SingleOrDefault() : default;
            bool found = entity != null;
            entity = found ? entity : new T();

            return found;
        }

        /// <summary>
        /// Returns a single entity by id. If no entity found, as empty entity is returned with a state of <see cref="ModificationStatus.Pristine"/>
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        /// <exception cref="VeldatixDatabaseError"></exception>
        public bool TryGetById(int? idx, out T entity)
        {
            // SingleOrDefault throws when more than one row shares the Idx. A null idx gives false
            // and a new T.
            entity = idx.HasValue ? FindSet(x => x.Idx == idx).SingleOrDefault() : default;
            bool found = entity != null;
            entity = found ? entity : new T();

            return found;
        }

        public bool TryGetById(object id, out T entity)
        {
            switch (id)
            {
                // Unlike GetById(object), a null id returns false instead of throwing.
                case null:
                    entity = new T();
                    return false;
                case Guid gid:
                    return TryGetById(gid, out entity);
                case int iid:
                    return TryGetById(iid, out entity);
                default:
                    throw new ArgumentException($"{nameof(TryGetById)} only allows for ints and idxs");
            }
        }

        /// <summary>
        /// Finds entities based on the predicate passed
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        /// <exception cref="VeldatixDatabaseError"></exception>
        public virtual IEnumerable<T> FindSet(Expression<Func<T, bool>> expr) => Stor.FindSet(expr);

        /// <summary>
        /// Finds all records that match a passed list of field values for any given field name (ex. all records which have a column of
        /// 'Name' with one of several given values)
        /// </summary>
        /// <param name="fieldName">The exact field name to filter on (as defined in databse table)</param>
        /// <param name="fieldValues">The list of fields to match</param>
        /// <typeparam name="TResult">The type of object to return</typeparam>
        /// <typeparam name="TField">The data type of the field (only some data types are supported)</typeparam>
        public virtual List<TResult> FindSetByField<TResult, TField>(string fieldName, IEnumerable<TField> fieldValues) where TResult : ModelBase, new()
        {
            // Materialized once, because the values are counted, read and chunked several times.
            IList<TField> fields = fieldValues as IList<TField> ?? fieldValues.ToList();
            if (fields.IsNullOrEmpty())
            {
                return new List<TResult>();
            }

            string sqlTableName = Stor.Metadata.GetTableName<T>();
            // Chunks of 999 keep each query within SQLite's default limit of 999 bound parameters.
            // Example: 2500 values give 2500 / 999 = 2, plus 1 for the remainder, so chunks of
            // 999, 999 and 502.
            int setIterations = fields.Count / 999 + (fields.Count % 999 == 0 ? 0 : 1);
            // The first value decides for the whole list. Guids are then bound as strings, so they
            // only match columns holding the text form.
            bool fieldIsGuid = fields.First() is Guid;
            SQLite.SQLiteConnection conn = Stor.GetConnection();
            var result = new List<TResult>();
            // Inner double quotes are doubled so the name stays a single quoted identifier.
            string escapedFieldName = fieldName?.Replace("\"", "\"\"");

            for (int setIteration = 0; setIteration < setIterations; setIteration++)
            {
                List<TField> fieldSet = fields.Skip(setIteration * 999).Take(999).ToList();
                object[] queryArgs = fieldIsGuid == true ? fieldSet.Select(x => (object)$"{x}").ToArray() : fieldSet.Select(x => (object)x).ToArray();
                string placeholders = string.Join(",", fieldSet.Select(x => "?"));
                string query = "select * from \"" + sqlTableName + $"\" where \"{escapedFieldName}\" in (" + placeholders + ")";

                // Loaded rows start with no tracked updates.
                result.AddRange(conn.Query<TResult>(query, queryArgs).Select(ModelBaseExtensions.ClearUpdatedProperties));
            }

            return result;
        }

        /// <summary>
        /// Determines if an entity exists, given a predicate
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        /// <exception cref="VeldatixDatabaseError"></exception>
        public virtual bool Exists(Expression<Func<T, bool>> expr) => Stor.Exists(expr);

        /// <summary>
        /// Counts the amount of entities that match a given predicate
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        /// <exception cref="VeldatixDatabaseError"></exception>
        public virtual int Count(Expression<Func<T, bool>> expr) => Stor.Count(expr);

        /// <summary>
        /// Returns all entities from a selected table
        /// </summary>
        /// <returns></returns>
        /// <exception cref="VeldatixDatabaseError"></exception>
        public virtual IEnumerable<T> FindAll()
        {
            return FindSet(e => true);
        }

        /// <summary>
        /// Deletes the table row corresponding to the object passed. The corresponding object will NOT be updated and will remain exactly as prior to the call.
        /// </summary>
        /// <param name="entity"></param>
        /// <exception cref="VeldatixDatabaseError"></exception>
        public virtual void Delete(T entity)
        {
            deleteById(entity);
        }

        /// <summary>
        /// Deletes a number of entities.
        /// </summary>
        public virtual void DeleteSet(IEnumerable<T> entityList)
        {
            deleteSetById(entityList.ToList());
        }

        /// <summary>
        /// Deletes all rows from the current table. Passed objects will not be changed, and will remain as they were prior to the delete.
        /// </summary>
        /// <exception cref="VeldatixDatabaseError"></exception>
        public virtual void DeleteAll()
        {
            Stor.DeleteAll<T>();
        }

        /// <summary>
        /// Saves modifications to the database
        /// </summary>
        /// <param name="entity">Entity being updated</param>
        /// <param name="updateIsDirtyFlag">Whether or not to check updated properties</param>
        public virtual void Modify(T entity, bool updateIsDirtyFlag = false)
        {
            if (updateIsDirtyFlag)
            {
                // Compares against the stored row. If the stored row is dirty, the entity stays
                // dirty, and a dirty Pristine entity becomes Modified.
                T existing = GetByIdx(entity.Idx);

                entity.IsDirty = existing.IsDirty || entity.BecameDirty(existing);
                if (entity.IsDirty && entity.ModificationStatus == ModificationStatus.Pristine)
                {
                    entity.ModificationStatus = ModificationStatus.Modified;
                }
            }


            // Written whether or not the dirty check ran.
            Stor.Update(entity);
        }

        /// <summary>
        /// Saves updated values to the database for a single table row with a specified id. No objects within the ORM are modified, only table columns are.
        /// </summary>
        /// <param name="idx">Record idx to update</param>
        /// <param name="modifiedProperties">A dictionary of properties modified and their new values; the field ID should be the CLR member name, not the field name</param>
        public void Modify(int idx, Dictionary<string, object> modifiedProperties)
        {
            Stor.Update<T>(idx, modifiedProperties);
        }

        /// <summary>
        /// Updates all rows with a given ID with modified properties
        /// </summary>
        /// <param name="modificationSet">Dictionary used to map idx to a dictionary of modified properties. Key: idx, Value: dictionary[property name: new value]</param>
        public void ModifySet(Dictionary<int, Dictionary<string, object>> modificationSet)
        {
            Stor.UpdateSet<T>(modificationSet);
        }

        /// <summary>
        /// Updates all rows with a given ID with modified properties
        /// </summary>
        /// <remarks>
        /// IMPORTANT: This method uses YOUR objects!!! Your current objects, that you pass in, will be modified and stored in the database. Be careful when using this method.
        /// It is recommended to pass deep copies of your objects so that you don't accidentally submit them to the database when you didn't know that that is what was going to happen.
        /// </remarks>
        public virtual void ModifySet(IList<T> entityList)
        {
            // A null or empty list is a no-op.
            if (entityList.IsNullOrEmpty())
            {
                return;
            }

            Stor.UpdateSet(entityList);
        }

        protected virtual void DeleteById(int? idx)
        {
            if (!idx.HasValue) throw new ArgumentNullException(nameof(idx));
            string sqlTableName = Stor.Metadata.GetTableName<T>();
            Stor.ExecuteWrite(conn =>
            {
                string query = "delete from \"" + sqlTableName + "\" where \"Idx\"=" + idx;
                conn.Execute(query);
            });
        }

        protected virtual void DeleteById(Guid? systemId)
        {
            if (!systemId.HasValue) throw new ArgumentNullException(nameof(systemId));
            string sqlTableName = Stor.Metadata.GetTableName<T>();
            Stor.ExecuteWrite(conn =>
            {
                string query = "delete from \"" + sqlTableName + "\" where \"SystemId\"='" + systemId.Value + "'";
                conn.Execute(query);
            });
        }

        /// <summary>
        /// Deletes rows using a passed set of idxs
        /// </summary>
        /// <param name="idxs"></param>
        protected virtual void DeleteSetById(IEnumerable<int?> idxs)
        {
            if (idxs.IsNullOrEmpty())
            {
                return;
            }

            IList<int?> idxsList = idxs.ToListOrSelf();

            string sqlTableName = Stor.Metadata.GetTableName<T>();
            // Uses the same 999 chunk sizing as FindSetByField, and each chunk is written in its
            // own ExecuteWrite call.
            int setIterations = idxsList.Count / 999 + (idxsList.Count % 999 == 0 ? 0 : 1);
            for (int setIteration = 0; setIteration < setIterations; setIteration++)
            {
                // A null entry throws InvalidOperationException from x.Value.
                IEnumerable<string> idxsStrings = idxsList
                                                                        .Skip(setIteration * 999)
                                                                        .Take(999)
                                                                        .Select(x => $"{x.Value}");
                string query = "delete from \"" + sqlTableName + "\" where \"Idx\" in (" + string.Join(",", idxsStrings) + ")";
                Stor.ExecuteWrite(conn => conn.Execute(query));
            }
        }

        /// <summary>
        /// Deletes rows using a passed set of SystemIds
        /// </summary>
        /// <param name="systemIds"></param>
        protected virtual void DeleteSetById(IEnumerable<Guid?> systemIds)
        {
            if (systemIds.IsNullOrEmpty())
            {
                return;
            }

            IList<Guid?> systemIdsList = systemIds.ToListOrSelf();

            string sqlTableName = Stor.Metadata.GetTableName<T>();
            int setIterations = systemIdsList.Count / 999 + (systemIdsList.Count % 999 == 0 ? 0 : 1);
            for (int setIteration = 0; setIteration < setIterations; setIteration++)
            {
                IEnumerable<string> idxsStrings = systemIdsList.Skip(setIteration * 999).Take(999).Select(x => $"'{x}'");
                string query = "delete from \"" + sqlTableName + "\" where \"SystemId\" in (" + string.Join(",", idxsStrings) + ")";
                Stor.ExecuteWrite(conn => conn.Execute(query));
            }
        }

        private void deleteById(T entity)
        {
            string sqlTableName = Stor.Metadata.GetTableName<T>();
            string deleteQuery;
            // Entities with a SystemId are deleted by it, even when they also have an Idx.
            if (entity is ISystemId systemIdEntity)
            {
                deleteQuery = $"delete from \"{sqlTableName}\" where \"SystemId\"='{systemIdEntity.SystemId}'";
            }
            else
            {
                deleteQuery = $"delete from \"{sqlTableName}\" where \"Idx\"=" + entity.Idx;
            }

            Stor.ExecuteWrite(conn => conn.Execute(deleteQuery));
        }

        private void deleteSetById(IEnumerable<T> entities)
        {
            IList<T> entityList = entities as IList<T> ?? entities.ToList();
            if (entityList.IsNullOrEmpty())
            {
                return;
            }

            string sqlTableName = Stor.Metadata.GetTableName<T>();
            int setIterations = entityList.Count / 999 + (entityList.Count % 999 == 0 ? 0 : 1);
            // The first entity decides whether the whole list is deleted by SystemId or by Idx.
            bool topEntitySystemOnly = entityList.First() is ISystemId;
            for (int setIteration = 0; setIteration < setIterations; setIteration++)
            {
                string query;
                if (topEntitySystemOnly)
                {
                    IEnumerable<string> systemIdsStrings = entityList
                                                                                         .Skip(setIteration * 999)
                                                                                         .Take(999)
                                                                                         .Select(x => $"'{((ISystemId)x).SystemId}'");
                    query = "delete from \"" + sqlTableName + "\" where \"SystemId\" in (" + string.Join(",", systemIdsStrings) + ")";
                }
                else
                {
                    IEnumerable<string> idxsStrings = entityList
                                                                       .Skip(setIteration * 999)
                                                                       .Take(999)
                                                                       .Select(x => $"{x.Idx}");
                    query = "delete from \"" + sqlTableName + "\" where \"Idx\" in (" + string.Join(",", idxsStrings) + ")";
                }

                // Each chunk of up to 999 rows is written in its own ExecuteWrite call.
                Stor.ExecuteWrite(conn => conn.Execute(query));
            }
        }
    }
}
