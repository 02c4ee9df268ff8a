/*
 * Gives access to one ModelBase record: get it, modify it whole or through an action, flush,
 * reset, or try a read-only read.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Base.App.Interface.Repositories
{
    public interface IOneRecordRepository<T> where T : ModelBase, new()
    {

        T Get();

        void Modify(T entity);

        void Modify(Action<T> modificationAction);

        void Flush();

        void Reset();

        bool TryGetAsReadonly(out T outValue);
    }
}
