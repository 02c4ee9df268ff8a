/*
 * Declares a disposable SQLite store of Eventlog entries: insert one, query by expression or all,
 * delete a set or everything, clean the storage, and back it up.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Interface.Storage
{
    public interface ISqliteEventlogStorage : ISqliteStorageBase, IDisposable
    {
        void Insert(Eventlog eventlog);

        IEnumerable<Eventlog> FindSet(Expression<Func<Eventlog, bool>> expr);

        IEnumerable<Eventlog> FindAll();

        void DeleteSet(IEnumerable<Eventlog> entryList);

        void DeleteAll();

        void CleanStorage();

        string BackupDatabase();
    }
}
