/*
 * Gives each storage instance one SQLite connection from the factory plus a metadata provider over
 * that same connection. Writes are serialized by Lock and LockIfNecessary on a private
 * per-instance object; callers already inside the lock pass false to skip it. MigrateTable adds
 * columns a mapping has but the table lacks.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Storage;
using SQLite;

namespace Veldatix.Base.App.Sqlite {
    public abstract class SqliteStorageBase : ISqliteStorageBase {
        /// <summary>
        /// Guards only the code that goes through Lock or LockIfNecessary; plain reads and work
        /// done directly on GetConnection's result are not serialized.
        /// </summary>
        private readonly object _writeLock = new object();

        protected SqliteStorageBase(IConnectionFactory connectionFactory) {
            Connection = connectionFactory.GetNewConnection();
            Metadata = new SqliteStorageMetadataProvider(Connection);
        }

        public ISqliteStorageMetadataProvider Metadata { get; }
        protected SQLiteConnection Connection { get; }
        public SQLiteConnection GetConnection() {
            return Connection;
        }
        public void MigrateTable(System.Type type) {
            var map = new TableMapping(type);
            MigrateTable(map);
        }
        /// <summary>
        /// The public overloads take the write lock.
        /// </summary>
        public void MigrateTable(TableMapping map) {
            MigrateTable(map, true);
        }
        public void ExecuteWrite(System.Action<SQLiteConnection> action) {
            Lock(action);
        }
        /// <summary>
        /// Mapped column names are compared case-insensitively with the table's existing columns,
        /// so "Name" matches an existing "name". Each missing column is added with its own ALTER
        /// TABLE; existing columns are never removed or changed.
        /// </summary>
        protected void MigrateTable(TableMapping map, bool useWriteLock) {
            var existingCols = Connection.GetTableInfo(map.TableName);
            var newCols = new List<TableMapping.Column>();
            foreach (var p in map.Columns) {
                var ic = false;
                foreach (var c in existingCols) {
                    ic = string.Compare(p.Name, c.Name, StringComparison.OrdinalIgnoreCase) == 0;
                    if (ic) break;
                }
                if (!ic) {
                    newCols.Add(p);
                }
            }
            foreach (var p in newCols) {
                string strSql = $"alter table \"{map.TableName}\" add column {Orm.SqlDecl(p, true, true)}";
                LockIfNecessary(useWriteLock, connection => connection.Execute(strSql));
            }

        }
        protected TableMapping GetMapping(System.Type type) {
            return Connection.GetMapping(type);
        }

        protected void Lock(System.Action<SQLiteConnection> action) {
            LockIfNecessary(true, action);
        }

        protected T Lock<T>(System.Func<SQLiteConnection, T> action) {
            return LockIfNecessary(true, action);
        }

        /// <summary>
        /// With useWriteLock false the action runs at once, for callers that already hold the lock.
        /// </summary>
        protected void LockIfNecessary(bool useWriteLock, System.Action<SQLiteConnection> action) {
            if (useWriteLock) {
                lock (_writeLock) {
                    action(Connection);
                }
            } else {
                action(Connection);
            }
        }

        protected T LockIfNecessary<T>(bool useWriteLock, System.Func<SQLiteConnection, T> action) {
            if (useWriteLock) {
                lock (_writeLock) {
                    return action(Connection);
                }
            } else {
                return action(Connection);
            }
        }
    }
}
