/*
 * Declares what each SQLite store shares: a metadata provider, table migration from a sqlite-net
 * TableMapping or a CLR Type, and write execution that hands an SQLiteConnection to an action.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using SQLite;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Veldatix.Base.App.Interface.Storage
{
    public interface ISqliteStorageBase
    {
        ISqliteStorageMetadataProvider Metadata { get; }

        void MigrateTable(TableMapping map);

        void MigrateTable(Type type);

        void ExecuteWrite(Action<SQLiteConnection> action);

        /// <summary>
        /// This method should only be used for testing.
        /// </summary>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        SQLiteConnection GetConnection();
    }
}
