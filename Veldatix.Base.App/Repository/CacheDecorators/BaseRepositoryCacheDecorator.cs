/*
 * Wraps another IRepository<T> and keeps an identity cache of entities keyed by Idx, so repeated
 * reads hand out the same object instances. Writes go to the wrapped repository first and then
 * update the cache: deletes evict entries, inserts add them, and modifications copy changed values
 * into the instance already cached instead of replacing it. Get and the GetById overloads scan the
 * cache before querying. FindSet, FindAll and the TryGet family query the repository and swap each
 * result for its cached instance. Property copying and comparison share one reflected list of
 * persisted, publicly settable properties.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using System.Reflection;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.Shared.Model.Enums;
using SQLite;

namespace Veldatix.Base.App.Repository.CacheDecorators
{
    public abstract class
        BaseRepositoryCacheDecorator<T> : IRepository<T> where T : ModelBase, new()
    {
        /// <summary>
        /// Computed once per closed type T: properties with a public setter, excluding Idx (the
        /// cache key, which must not be overwritten) and any marked with the SQLite Ignore
        /// attribute. The Where is deferred, so the filter runs again each time the sequence is
        /// enumerated.
        /// </summary>
        private static readonly IEnumerable<PropertyInfo> _entityPropertyInfos =
            typeof(T).GetRuntimeProperties()
                .Where(x => (x.SetMethod?.IsPublic ?? false) &&
                            x.Name != nameof(ModelBase.Idx) &&
                            !Attribute.IsDefined(x, typeof(IgnoreAttribute)));

        /// <summary>
        /// Identity map shared by every method of this instance; the key is the entity's Idx and
        /// the value is the single instance handed out for that row.
        /// </summary>
        private readonly ConcurrentDictionary<int, T> _cachedEntities = new ConcurrentDictionary<int, T>();
        private readonly IRepository<T> _entityRepository;

        protected BaseRepositoryCacheDecorator(IRepository<T> entityRepository)
        {
            _entityRepository = entityRepository;
        }

        /// <summary>
        /// Counts and existence checks go straight to the wrapped repository; cache contents are
        /// not consulted.
        /// </summary>
        public int Count(Expression<Func<T, bool>> expr) => _entityRepository.Count(expr);

        public int Count() => _entityRepository.Count(e => true);

        public void Delete(T entity)
        {
            // The repository delete runs before eviction, so if it throws the cached entry stays.
            // entity.Idx must be set, since .Value on a null Idx throws InvalidOperationException.
            _entityRepository.Delete(entity);
            _cachedEntities.TryRemove(entity.Idx!.Value, out _);
        }

        public void DeleteAll()
        {
            _entityRepository.DeleteAll();
            _cachedEntities.Clear();
        }

        public void DeleteSet(IEnumerable<T> entityList)
        {
            // To prevent multiple iterations of the same inbound enumerable
            entityList = entityList.ToList();

            _entityRepository.DeleteSet(entityList);

            foreach (var e in entityList) _cachedEntities.TryRemove(e.Idx!.Value, out _);
        }

        public bool Exists(Expression<Func<T, bool>> expr) => _entityRepository.Exists(expr);

        public List<TResult> FindSetByField<TResult, TField>(string fieldName, IEnumerable<TField> fieldValues)
            where TResult : ModelBase, new() =>
            throw new NotImplementedException();

        /// <summary>
        /// Routes through FindSet with an always true predicate, so every returned entity also
        /// enters the cache.
        /// </summary>
        public IEnumerable<T> FindAll() => FindSet(e => true);

        public IEnumerable<T> FindSet(Expression<Func<T, bool>> expr)
        {
            var entities = _entityRepository.FindSet(expr);

            // Select is deferred: nothing is added to the cache until the result is enumerated,
            // and each enumeration repeats the GetOrAdd. For an Idx already cached, the cached
            // instance is returned in place of the freshly loaded one, so callers share one object
            // per row.
            return entities.Select(entity => _cachedEntities.GetOrAdd(entity.Idx!.Value, entity));
        }

        public T Get(Expression<Func<T, bool>> expr)
        {
            // Compiled so the predicate can run in memory against cached entities; the original
            // expression is still what goes to the repository on a miss.
            var del = expr.Compile();

            // The cache is scanned first, with Any and then First, and a hit returns without
            // touching the repository.
            if (_cachedEntities.Any(x => del(x.Value))) return _cachedEntities.First(x => del(x.Value)).Value;

            var entity = _entityRepository.Get(expr);

            // TryAdd keeps any entry already stored under the same Idx, in which case the returned
            // object is not the cached one.
            _cachedEntities.TryAdd(entity.Idx!.Value, entity);

            return entity;
        }

        public T GetByIdx(int? idx)
        {
            return GetById(idx);
        }

        /// <summary>
        /// Dispatches on the runtime type of id. Example: a boxed 5 matches the int case, and
        /// GetById(idx) binds to the int? overload because int converts better to int? than to
        /// object; that overload builds x.Idx == 5 and calls Get. A null id throws
        /// ArgumentNullException and any other type throws ArgumentException.
        /// </summary>
        public T GetById(object id)
        {
            switch (id)
            {
                case null:
                    throw new ArgumentNullException(nameof(id));
                case Guid guid:
                    return GetById(guid);
                case int idx:
                    return GetById(idx);
                default:
                    throw new ArgumentException($"GetById is only usable with Guids or ints");
            }
        }

        public T GetById(int? idx)
        {
            if (!idx.HasValue) throw new ArgumentNullException(nameof(idx));

            // Builds the predicate x => x.Idx == (int?)value by hand, reading Idx through the
            // ModelBase getter so it works for any T; the value is converted to int? so both
            // operands of Equal have the same type.
            ParameterExpression pe = Expression.Parameter(typeof(T), "x");
            var predicate = Expression.Lambda<Func<T, bool>>
            (
                Expression.Equal
                (
                    Expression.Property
                    (
                        pe,
                        typeof(ModelBase).GetMethod("get_" + nameof(ModelBase.Idx))!
                    ),
                    Expression.Convert(Expression.Field(Expression.Constant(new { idxValue = idx.Value }),
                        "idxValue"), typeof(int?))
                ), pe
            );

            return Get(predicate);
        }

        public T GetById(Guid? systemId)
        {
            if (!systemId.HasValue) throw new ArgumentNullException(nameof(systemId));

            // Same pattern for SystemId: the parameter is converted to ISystemId before its getter
            // is read, because T is only constrained to ModelBase.
            ParameterExpression parameter = Expression.Parameter(typeof(T), "x");
            var predicate = Expression.Lambda<Func<T, bool>>
            (
                Expression.Equal
                (
                    Expression.Property
                    (
                        Expression.Convert(parameter, typeof(ISystemId)),
                        typeof(ISystemId).GetMethod("get_" + nameof(ISystemId.SystemId))!
                    ), Expression.Field(Expression.Constant(new { systemId = systemId }), "systemId")
                ), parameter
            );

            return Get(predicate);
        }

        public void Insert(T entity, InsertOptions insertOptions = InsertOptions.None)
        {
            // UpdateIdx is always added to the caller's options, because the next line caches the
            // entity under its Idx.
            _entityRepository.Insert(entity, insertOptions | InsertOptions.UpdateIdx);

            _cachedEntities.TryAdd(entity.Idx!.Value, entity);
        }

        public void InsertSet(IEnumerable<T> entities, InsertOptions insertOptions = InsertOptions.None)
        {
            // Each entity is inserted and cached by its own Insert call, so there is one
            // repository call per entity.
            foreach (T e in entities) Insert(e, insertOptions);
        }

        public void Modify(T entity, bool updateIsDirtyFlag = false)
        {
            // With updateIsDirtyFlag, the stored version is fetched (from the cache, or loaded and
            // cached) before the write. IsDirty is sticky: it stays true once the known version is
            // dirty, and otherwise becomes true if BecameDirty reports a change. Example: known
            // IsDirty false, BecameDirty true and status NotYetModified give IsDirty true and
            // PossiblyModified.
            if (updateIsDirtyFlag)
            {
                var knownEntityVersion = GetByIdx(entity.Idx);
                entity.IsDirty = knownEntityVersion.IsDirty || entity.BecameDirty(knownEntityVersion);
                if (entity.IsDirty && entity.ModificationStatus == ModificationStatus.NotYetModified)
                {
                    entity.ModificationStatus = ModificationStatus.PossiblyModified;
                }
            }

            _entityRepository.Modify(entity);

            // After the repository write, an uncached entity is cached as it is. A cached one that
            // differs gets the new values copied into it, so references already handed out see the
            // change.
            if (!_cachedEntities.ContainsKey(entity.Idx!.Value))
            {
                _cachedEntities.TryAdd(entity.Idx!.Value, entity);
                return;
            }

            var buf = _cachedEntities[entity.Idx!.Value];

            if (entity.Equals(buf)) return;

            assign(buf, entity);
        }

        public void Modify(int idx, Dictionary<string, object> modifiedProperties)
        {
            _entityRepository.Modify(idx, modifiedProperties);

            modifyCache(idx, modifiedProperties);
        }

        public void ModifySet(IList<T> entityList)
        {
            // The repository receives the whole list in one call, and then each entity gets the
            // same cache update as in Modify.
            _entityRepository.ModifySet(entityList);

            foreach (T e in entityList)
            {
                if (!_cachedEntities.ContainsKey(e.Idx!.Value))
                {
                    _cachedEntities.TryAdd(e.Idx!.Value, e);
                    continue;
                }

                var buf = _cachedEntities[e.Idx!.Value];

                if (e.Equals(buf)) continue;

                assign(buf, e);
            }
        }

        public void ModifySet(Dictionary<int, Dictionary<string, object>> modificationSet)
        {
            _entityRepository.ModifySet(modificationSet);

            foreach (var mod in modificationSet) modifyCache(mod.Key, mod.Value);
        }

        /// <summary>
        /// If idx is not cached, the whole entity is reloaded from the repository, which already
        /// holds the change. Otherwise only the listed properties are written into the cached
        /// instance. An unknown or excluded property name throws ArgumentException here, after the
        /// repository write has already happened.
        /// </summary>
        private void modifyCache(int idx, Dictionary<string, object> modifiedProperties)
        {
            if (!_cachedEntities.ContainsKey(idx))
            {
                _cachedEntities[idx] = _entityRepository.GetByIdx(idx);
                return;
            }

            var buf = _cachedEntities[idx];

            assign(buf, modifiedProperties);
        }

        /// <summary>
        /// Goes through FindSet rather than Get's cache scan, so the repository is always queried
        /// and a hit is then swapped for its cached instance. On a miss, entity is a new T, not
        /// null.
        /// </summary>
        public bool TryGet(Expression<Func<T, bool>> expr, out T entity)
        {
            entity = FindSet(expr).FirstOrDefault();

            if (entity != null) return true;

            entity = new T();
            return false;
        }

        public bool TryGetByIdx(int? idx, out T entity)
        {
            return TryGetById(idx, out entity);
        }

        public bool TryGetById(object id, out T entity)
        {
            // Unlike GetById, a null id returns false instead of throwing; an unsupported type
            // still throws ArgumentException.
            switch (id)
            {
                case null:
                    entity = new T();
                    return false;
                case Guid systemId:
                    return TryGetById(systemId, out entity);
                case int idx:
                    return TryGetById(idx, out entity);
                default:
                    throw new ArgumentException($"GetById is only usable with Guids or ints");
            }
        }

        public bool TryGetById(int? idx, out T entity)
        {
            // A null idx skips the query and reports a miss with a new T.
            if (idx is not null)
            {
                ParameterExpression pe = Expression.Parameter(typeof(T), "e");
                var predicate = Expression.Lambda<Func<T, bool>>
                (
                    Expression.Equal
                    (
                        Expression.Property
                        (
                            pe,
                            typeof(ModelBase).GetMethod("get_" + nameof(ModelBase.Idx))!
                        ),
                        Expression.Convert(Expression.Field(Expression.Constant(new { idxValue = idx.Value }),
                            "idxValue"), typeof(int?))
                    ), pe
                );


                entity = FindSet(predicate).FirstOrDefault();
                if (entity != null) return true;
            }
            entity = new T();
            return false;
        }

        public bool TryGetById(Guid? systemId, out T entity)
        {
            if (systemId is not null)
            {
                // Same as the int? overload but matching SystemId through ISystemId; the Guid is
                // converted to Guid? so both operands of Equal share a type.
                ParameterExpression parameter = Expression.Parameter(typeof(T), "e");
                var predicate = Expression.Lambda<Func<T, bool>>
                (
                    Expression.Equal
                    (
                        Expression.Property
                        (
                            Expression.Convert(parameter, typeof(ISystemId)),
                            typeof(ISystemId).GetMethod("get_" + nameof(ISystemId.SystemId))!
                        ),
                        Expression.Convert(Expression.Field(
                            Expression.Constant(new { systemIdValue = systemId.Value }),
                            "systemIdValue"), typeof(Guid?)))
                    , parameter
                );

                entity = FindSet(predicate).FirstOrDefault();
                if (entity != null) return true;
            }
            entity = new T();
            return false;
        }

        /// <summary>
        /// Copies into left every listed property whose value in right differs. Idx is never
        /// copied, so the cache key stays valid; object.Equals treats two nulls as equal.
        /// </summary>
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

        /// <summary>
        /// Each key is searched linearly in _entityPropertyInfos. A key naming Idx, an Ignore
        /// property or a property without a public setter is not in the list and throws.
        /// </summary>
        private static void assign(T entity, Dictionary<string, object> propertyKeyValues)
        {
            foreach (var propertyKv in propertyKeyValues)
            {
                var matchPi = _entityPropertyInfos.FirstOrDefault(x => x.Name == propertyKv.Key);

                if (matchPi is null)
                {
                    throw new ArgumentException(
                        $"Could not assign value on property. Type '{typeof(T).Name}' does not have a property '{propertyKv.Key}'");
                }

                if (Equals(matchPi.GetValue(entity), propertyKv.Value)) continue;

                matchPi.SetValue(entity, propertyKv.Value);
            }
        }

        private static Expression<Func<T, bool>> getByAllProperties(T entity)
        {
            Expression? predicate = null;

            ParameterExpression parameter = Expression.Parameter(typeof(T));

            foreach (var p in _entityPropertyInfos)
            {
                var val = p.GetValue(entity);

                if (val is null) continue;

                MemberExpression propertyExpression = Expression.Property(parameter, p.Name);

                ConstantExpression valAsConstExpressOfType = Expression.Constant(val, val.GetType());

                BinaryExpression equal = Expression.Equal(propertyExpression, valAsConstExpressOfType);

                predicate = predicate != null ? Expression.OrElse(predicate, equal) : equal;
            }

            var asLambda = Expression.Lambda<Func<T, bool>>(predicate!, parameter);

            return asLambda;
        }

        /// <summary>
        /// True when every listed property is equal by object.Equals. Idx and Ignore properties
        /// play no part, so two rows with different Idx can compare equal.
        /// </summary>
        protected static bool IsEqual(T left, T right)
        {
            foreach (var p in _entityPropertyInfos)
            {
                var leftVal = p.GetValue(left);
                var rightVal = p.GetValue(right);

                if (Equals(leftVal, rightVal)) continue;
                return false;
            }

            return true;
        }
    }
}
