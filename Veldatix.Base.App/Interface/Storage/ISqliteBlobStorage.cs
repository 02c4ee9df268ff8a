/*
 * Declares a disposable SQLite store of SqliteBlob records. Lifecycle calls initialize, destroy,
 * clean and back up the storage. Record calls insert, update, get by index, query by expression,
 * and delete by blob or by nullable index.
 */
using Veldatix.Base.App.Model.Models;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Veldatix.Base.App.Interface.Storage
{
    public interface ISqliteBlobStorage : ISqliteStorageBase, IDisposable
    {
        void InitializeStorage();

        void DestroyStorage();

        void Insert(SqliteBlob blob, bool updateIdx = false);

        void Delete(SqliteBlob blob);

        void Delete(int? blobIdx);

        void Update(SqliteBlob blob);

        SqliteBlob Get(int? idx);

        IEnumerable<SqliteBlob> FindSet(Expression<Func<SqliteBlob, bool>> expr);

        void CleanStorage();

        string BackupDatabase();
    }
}
