/*
 * Stores ModelBase entities in SQLite: it creates, migrates, empties and drops the tables listed
 * by the app model, keeps their indexes, backs up the database file, and inserts, reads, updates
 * and deletes rows. Every write goes through the base class's Lock or LockIfNecessary on one
 * shared connection. Set operations take the lock once and pass useWriteLock false to the
 * per-entity helpers, so a whole set runs under one lock and, where wrapped, in one transaction.
 * Reads go to the connection without the lock. Updates either write the whole row or write only
 * the changed properties the entity tracks in Properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Veldatix.Base.App.Extensions.Model.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Extensions;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Exceptions;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using JetBrains.Annotations;
using SQLite;

namespace Veldatix.Base.App.Sqlite {
    [UsedImplicitly]
    public class SqliteStorage : SqliteStorageBase, ISqliteStorage {
        /// <summary>
        /// Every data model type of the app model; InitializeStorage, MigrateStorage,
        /// DestroyStorage, CleanStorage and InitializeMappings work over this list.
        /// </summary>
        private readonly List<System.Type> _entityList;
        /// <summary>
        /// Subset used by InitializeBaseStorage.
        /// </summary>
        private readonly List<System.Type> _baseEntityList;
        /// <summary>
        /// Subset used by InitializeAppStorage.
        /// </summary>
        private readonly List<System.Type> _appEntityList;
        public SqliteStorage(IMainStoreConnectionFactory connectionFactory, IAppModel appModel) : base(connectionFactory) {
            _entityList = appModel.DataModelTypes();
            _baseEntityList = appModel.BaseDataModelTypes();
            _appEntityList = appModel.AppDataModelTypes();
        }
        public void CreateTable(System.Type type) {
            Lock(connection => connection.CreateTable(type));
        }
        /// <summary>
        /// Groups the mapped columns by index name and creates each index whose name is not yet in
        /// the database. An unnamed index gets the name "&lt;TypeName&gt;_Idx", so all
        /// unnamed-index columns of a type fall into one composite index; for type Foo with unnamed
        /// indexes on A and B this gives Foo_Idx(A, B). An index that already exists is left as it
        /// is, even if its columns differ.
        /// </summary>
        public void MigrateIndexes<T>() where T : ModelBase, new() {
            var mapping = new TableMapping(typeof(T));
            var mapIndicesDictionary = new System.Collections.Generic.Dictionary<string, List<string>>();
            foreach (var map in mapping.Columns) {
                foreach (var index in map.Indices) {
                    if (index.Name == null) {
                        index.Name = typeof(T).Name + "_Idx";
                    }
                    if (mapIndicesDictionary.TryGetValue(index.Name, out _)) {
                        mapIndicesDictionary[index.Name].Add(map.Name);
                    } else {
                        mapIndicesDictionary.Add(index.Name, new List<string>(3) {map.Name});
                    }
                }
            }
            foreach (var indexPair in mapIndicesDictionary) {
                if (!Metadata.DoesIndexExist<T>(indexPair.Key)) {
                    Lock(connection => connection.CreateIndex(indexPair.Key, mapping.TableName, indexPair.Value.ToArray()));
                }
            }
        }
        public int DropIndex(string indexName) {
            // Doubling any double quote keeps the name a single quoted identifier, and IF EXISTS
            // means a missing index raises no error.
            string dropIndexString = $"DROP INDEX IF EXISTS \"{indexName?.Replace("\"", "\"\"")}\";";
            var createIndexCommand = Connection.CreateCommand(dropIndexString, indexName);
            return Lock(_ => createIndexCommand.ExecuteScalar<int>());
        }

        /// <summary>
        /// Rebuilds the table from the current class mapping, so columns the class no longer maps
        /// are dropped. Rows are read into memory first; ToList is needed because FindAll is lazy
        /// and would otherwise be enumerated after the table is gone. FindAll only returns rows
        /// with Idx &gt; 0, so other rows are not carried over. The drop, create and reinsert run
        /// in one transaction.
        /// </summary>
        public void DropObsoleteTableFields<T>() where T : ModelBase, new() {
            var backupRecords = FindAll<T>().ToList();
            Lock(connection => connection.RunInTransaction(() => {
                connection.DropTable<T>();
                connection.CreateTable<T>();
                connection.InsertAll(backupRecords);
            }));
        }

        public void DropTable<T>() where T : ModelBase, new() {
            Lock(connection => connection.DropTable<T>());
        }
        /// <summary>
        /// Creates the config and data-upgrade log tables in one transaction.
        /// </summary>
        public void BootstrapStorage() {
            Lock(connection => {
                connection.BeginTransaction();
                connection.CreateTable<AppConfig>();
                connection.CreateTable<DataUpgradeLogItem>();
                connection.Commit();
            });
        }
        /// <summary>
        /// Creates a table for each listed type inside one transaction under the write lock.
        /// </summary>
        private void initializeStorage(List<System.Type> entityTypes) {
            Lock(connection => {
                connection.BeginTransaction();
                foreach (var entityType in entityTypes) {
                    connection.CreateTable(entityType);
                }
                connection.Commit();
            });
        }
        public void InitializeStorage() {
            initializeStorage(_entityList);
        }
        public void InitializeBaseStorage() {
            initializeStorage(_baseEntityList);
        }
        public void InitializeAppStorage() {
            initializeStorage(_appEntityList);
        }
        public void MigrateStorage() {
            // Mappings are resolved before taking the lock.
            List<TableMapping> mappings = _entityList.Select(GetMapping).ToList();
            Lock(connection => {
                connection.BeginTransaction();
                foreach (var mapping in mappings) {
                    MigrateTable(mapping,false); // no lock as we are already in one
                }
                connection.Commit();
            });
        }
        /// <summary>
        /// Drops the table of every entity type in one transaction.
        /// </summary>
        public void DestroyStorage() {
            List<TableMapping> mappings = _entityList.Select(GetMapping).ToList();
            Lock(connection => {
                connection.BeginTransaction();
                foreach (var mapping in mappings) {
                    connection.DropTable(mapping);
                }
                connection.Commit();
            });
        }
        /// <summary>
        /// Deletes all rows of every entity table but keeps the tables.
        /// </summary>
        public void CleanStorage() {
            List<TableMapping> mappings = _entityList.Select(GetMapping).ToList();
            Lock(connection => {
                connection.BeginTransaction();
                foreach (var mapping in mappings) {
                    connection.DeleteAll(mapping);
                }
                connection.Commit();
            });
        }
        /// <summary>
        /// Writes a copy next to the database file. The name is the base name, then a
        /// yyyy-MM-dd_HH-mm-ss timestamp with no separator, then the original extension, so
        /// "app.db" becomes "app" + stamp + ".db". The copy is made without the write lock.
        /// </summary>
        public string BackupDatabase() {
            var fileName = Path.GetFileNameWithoutExtension(Connection.DatabasePath) +
                String.Format("{0:yyyy-MM-dd_HH-mm-ss}", DateTime.Now) +
                Path.GetExtension(Connection.DatabasePath);
            var backupPath = Path.Combine(Path.GetDirectoryName(Connection.DatabasePath) ?? String.Empty, fileName);
            Connection.Backup(backupPath);
            return backupPath;
        }
        public void Insert<T>(T entity, InsertOptions insertOptions = InsertOptions.None) where T : ModelBase, new() {
            insert(Metadata.GetTableName<T>(), entity, true, insertOptions);
        }

        /// <summary>
        /// Gives the entity a new Guid when its SystemId is empty, optionally marks it New, and
        /// stamps LastModified before the insert. With UpdateIdx and no Idx set, Idx is filled
        /// afterwards from the table's current max(Idx). Clearing the tracked changes at the end
        /// means a later delta update sends only changes made after the insert.
        /// </summary>
        private void insert<T>(string tableName, T entity, bool useWriteLock, InsertOptions insertOptions = InsertOptions.None) where T : ModelBase, new() {
            
            if (entity is ISystemId sid && sid.SystemId.IsNullOrEmpty()) {
                sid.SystemId = Guid.NewGuid();
            }
            if (insertOptions.HasFlag(InsertOptions.SetModificationStatus)) {
                entity.ModificationStatus = ModificationStatus.New;
            }
            entity.LastModified = DateTime.Now;
            LockIfNecessary(useWriteLock, connection => connection.Insert(entity));
            if (insertOptions.HasFlag(InsertOptions.UpdateIdx)) {
                if (!entity.Idx.HasValue) {
                    entity.Idx = getLatestIdx<T>(tableName);
                }
            }
            entity.ClearUpdatedProperties();
        }

        /// <summary>
        /// When no row matches, sqlite-net's Get throws InvalidOperationException. This is swapped
        /// for a RecordNotFoundException that carries the compiled SQL and its arguments. If
        /// building that fails, the original exception is rethrown.
        /// </summary>
        public T Get<T>(Expression<System.Func<T, bool>> expr) where T : ModelBase, new() {
            try {
                var entity = Connection.Get(expr);
                return ModelBaseExtensions.ClearUpdatedProperties(entity);
            } catch (InvalidOperationException) {
                if (addExpressionDataToException(expr, out InvalidOperationException ioe2)) {
                    throw ioe2;
                }
                throw;
            }
        }
        public void Update<T>(T entity) where T :  ModelBase, new() {
            // Trackable types get a delta update of changed properties only; other types get a
            // full-row update.
            update(entity, updateDelta: ModelBaseExtensions.IsTrackableEntity<T>(), useWriteLock: true);
        }
        /// <summary>
        /// The keys are property names. LastModified is written into the caller's dictionary before
        /// the command is built. The command is built outside the lock and run inside it.
        /// </summary>
        public void Update<T>(int idx, Dictionary<string, object> modifiedProperties) where T : ModelBase, new() {
            var command = createUpdateCommand<T>(idx, modifiedProperties);
            Lock(_ => command.ExecuteNonQuery());
        }
        public void Delete(ModelBase entity) {
            Delete(entity, true);
        }
        protected void Delete(ModelBase entity, bool useWriteLock) {
            LockIfNecessary(useWriteLock, conn => conn.Delete(entity));
        }
        /// <summary>
        /// Lazy query; each yielded entity has its tracked changes cleared, so it starts clean for
        /// delta updates.
        /// </summary>
        public IEnumerable<T> FindSet<T>(Expression<System.Func<T, bool>> expr) where T : ModelBase, new() {
            return Connection.Table<T>().Deferred().Where(expr).AsEnumerable().Select(ModelBaseExtensions.ClearUpdatedProperties);
        }
        /// <summary>
        /// Only rows with Idx &gt; 0 are returned.
        /// </summary>
        public IEnumerable<T> FindAll<T>() where T : ModelBase, new() {
            return (from item in Connection.Table<T>().Deferred() where item.Idx > 0 select item).AsEnumerable().Select(ModelBaseExtensions.ClearUpdatedProperties);
        }
        public void InsertSet<T>(IEnumerable<T> objects, InsertOptions insertOptions=InsertOptions.None) where T : ModelBase, new() {
            // Idx filling reads max(Idx) after each insert, which this method does not allow for a
            // set.
            if (insertOptions.HasFlag(InsertOptions.UpdateIdx)) throw new ArgumentException("Entity Idxs cannot be updated in a set");

            var tableName = Metadata.GetTableName<T>();
            Lock(connection => connection.RunInTransaction(() => {
                foreach (var entity in objects) {
                    insert<T>(tableName, entity, false, insertOptions);
                }
            }));
        }
        /// <summary>
        /// Runs all deletes under one lock but not in a transaction, so each delete takes effect on
        /// its own.
        /// </summary>
        public void DeleteSet(IEnumerable<ModelBase> objects) {
            Lock(connection => {
                foreach (var entity in objects) {
                    Delete(entity, false);
                }
            });
        }
        public void DeleteAll<T>() where T : ModelBase, new() {
            Lock(connection => connection.DeleteAll<T>());
        }
        public bool Exists<T>(Expression<System.Func<T, bool>> expr) where T : ModelBase, new() {
            return Connection.Table<T>().Count(expr) > 0;
        }
        public int Count<T>(Expression<System.Func<T, bool>> expr) where T : ModelBase, new() {
            return Connection.Table<T>().Count(expr);
        }
        /// <summary>
        /// Trackable types are delta-updated one by one inside one transaction. Other types are
        /// written as whole rows with UpdateAll.
        /// </summary>
        public void UpdateSet<T>(IList<T> objects) where T : ModelBase, new() {
            Lock(connection => {
                if (ModelBaseExtensions.IsTrackableEntity<T>()) {
                    connection.RunInTransaction(() => {
                        foreach (var entity in objects) {
                            update(entity, updateDelta: true, useWriteLock: false);
                        }
                    });
                } else {
                    connection.UpdateAll(objects);
                }
            });
        }
        /// <summary>
        /// All commands are built first, which also stamps LastModified into each inner dictionary.
        /// They then run in one transaction under one lock.
        /// </summary>
        public void UpdateSet<T>(Dictionary<int, Dictionary<string, object>> modificationSet) where T : ModelBase, new() {
            var updateCommands = modificationSet.Select(kv =>
                createUpdateCommand<T>(kv.Key, kv.Value)
            ).ToList();
            Lock(connection => {
                connection.RunInTransaction(() => {
                    foreach (var command in updateCommands) { command.ExecuteNonQuery(); }
                });
            });
        }
        /// <summary>
        /// Reads the table's highest Idx; the table name is quoted and falls back to the mapped
        /// name of T.
        /// </summary>
        private int getLatestIdx<T>(string tableName=null) {
            var query = $"SELECT max(Idx) FROM \"{tableName ?? Metadata.GetTableName<T>()}\"";
            return Connection.ExecuteScalar<int>(query);
        }
        private SQLiteCommand createUpdateCommand<T>(int idx, Dictionary<string, object> modifiedProperties, bool updateLastModified=true) where T : ModelBase, new() {
            if (updateLastModified) modifiedProperties[nameof(ModelBase.LastModified)] = DateTime.Now;
            var (query, values) = createUpdateCommand(typeof(T), idx, modifiedProperties);
            return Connection.CreateCommand(query, values);
        }
        /// <summary>
        /// Uses the entity's tracked changed values as the SET list. Idx.Value throws when Idx is
        /// null, which update checks first.
        /// </summary>
        private (string query, object[] values) createUpdateCommand(ModelBase item) {
            return createUpdateCommand(item.GetType(), item.Idx.Value, item.Properties);
        }
        /// <summary>
        /// Builds an UPDATE whose placeholders match the values in order. For idx 5 and {Name: "x",
        /// LastModified: t} it gives "UPDATE Foo SET 'Name'=?,'LastModified'=? where Idx = 5" with
        /// values ["x", t]. A property with no mapped column throws ArgumentException before
        /// anything is run.
        /// </summary>
        private (string query, object[] values) createUpdateCommand(System.Type entityType, int idx, Dictionary<string, object> properties) {
            var tm = Connection.GetMapping(entityType);
            var query = new StringBuilder();
            query.Append("UPDATE " + tm.TableName + " SET ");
            // A fixed list keeps the column order and the value order the same.
            var paramList = properties.ToList();  // enumerate once
            foreach (var kv in paramList) {
                var column = tm.FindColumnWithPropertyName(kv.Key);
                if (column == null) {
                    throw new ArgumentException("Could not find a column on table '" + tm.TableName + "' that could be mapped from property '" + kv.Key + "'");
                }
                query.Append("'" + column.Name + "'=?,");
            }

            query.Remove(query.Length - 1, 1); // remove last char
            query.Append($" where {nameof(ModelBase.Idx)} = {idx}");
            return (query.ToString(), paramList.Select(x => x.Value).ToArray());
        }
        /// <summary>
        /// Idx must be set. The delta path clears tracked changes after writing, while the full-row
        /// path leaves them as they are.
        /// </summary>
        private void update<T>(T entity, bool updateDelta, bool useWriteLock) where T : ModelBase, new() {
            checkIdxValueNotNull(entity);
            entity.LastModified = DateTime.Now;

            if (updateDelta) {
                var (query, values) = createUpdateCommand(entity);
                var updateCommand = Connection.CreateCommand(query, values);
                LockIfNecessary(useWriteLock, _ => updateCommand.ExecuteNonQuery());
                entity.ClearUpdatedProperties();
            } else
                LockIfNecessary(useWriteLock, connection => connection.Update(entity));
        }
        /// <summary>
        /// Calls GetMapping for every entity type ahead of use; the results are discarded.
        /// </summary>
        public void InitializeMappings() {
            foreach (var t_type in _entityList) {
                GetMapping(t_type);
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes and disposes the connection whatever the value of disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            Connection.Close();
            Connection.Dispose();
        }

        internal string  GetDatabasePath() {
            return Connection.DatabasePath;

        }
        private static void checkIdxValueNotNull<T>(T entity) where T : ModelBase {
            if (!entity.Idx.HasValue) {
                throw new ArgumentNullException(nameof(entity), "You must fill Idx before updating");
            }
        }

        /// <summary>
        /// Compiles the expression body to SQL text with ExpressionUtils, collecting its arguments,
        /// and stores both under Data["additionalInfo"]. Any failure returns false so the caller
        /// rethrows the original exception.
        /// </summary>
        static bool addExpressionDataToException<T>(Expression<System.Func<T, bool>> expr, out InvalidOperationException invalidOperationException) {
            try {
                var invalidOperationException2 = new RecordNotFoundException($"Record of type {typeof(T).Name} was not found");
                var paramList = new List<object>();
                var compileResult = ExpressionUtils.CompileExpr(expr.Body, paramList);
                invalidOperationException2.Data["additionalInfo"] = new Dictionary<string, string> {
                    ["expressionBody"] = compileResult.CommandText,
                    ["expressionArguments"] = string.Join(";", paramList)
                };
                invalidOperationException = invalidOperationException2;
                return true;
            } catch (Exception) {
                invalidOperationException = null;
                return false;
            }
        }
    }
}
