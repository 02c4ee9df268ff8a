/*
 * Declares the common repository contract for a ModelBase type. Single lookups go by expression,
 * int index, untyped id or Guid system id, and each has a TryGet twin that reports success through
 * an out parameter. Alongside these sit existence checks, counts and set queries, plus insert,
 * modify and delete operations for one entity or many.
 */
using Veldatix.Base.App.Model.BaseClasses;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Veldatix.Base.App.Model.Enums;


namespace Veldatix.Base.App.Interface.Repositories
{

    public interface IRepositoryBase<T> where T : ModelBase
    {

        T Get(Expression<Func<T, bool>> expr);

        T GetByIdx(int? idx);

        T GetById(object id);

        T GetById(int? idx);

        T GetById(Guid? systemId);

        bool TryGet(Expression<Func<T, bool>> expr, out T entity);

        bool TryGetByIdx(int? idx, out T entity);

        bool TryGetById(object id, out T entity);

        bool TryGetById(int? idx, out T entity);

        bool TryGetById(Guid? systemId, out T entity);

        bool Exists(Expression<Func<T, bool>> expr);

        int Count(Expression<Func<T, bool>> expr);

        IEnumerable<T> FindSet(Expression<Func<T, bool>> expr);

        /// <summary>
        /// Generic in its result type, so it can return a ModelBase type other than T, selected by
        /// a field named as a string and a set of values.
        /// </summary>
        List<TResult> FindSetByField<TResult, TField>(string fieldName, IEnumerable<TField> fieldValues) where TResult : ModelBase, new();

        IEnumerable<T> FindAll();

        void Insert(T entity, InsertOptions insertOptions = InsertOptions.None);

        void Modify(T entity, bool updateIsDirtyFlag = false);

        void Modify(int idx, Dictionary<string, object> modifiedProperties);

        /// <summary>
        /// Keyed by int index; each inner dictionary maps property names to values, the same shape
        /// the single-index Modify overload takes.
        /// </summary>
        void ModifySet(Dictionary<int, Dictionary<string, object>> modificationSet);

        void ModifySet(IList<T> entityList);

        void Delete(T entity);

        void DeleteSet(IEnumerable<T> entityList);

        void DeleteAll();

    }
}
