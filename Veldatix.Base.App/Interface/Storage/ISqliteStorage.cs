using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Veldatix.Base.App.Interface.Storage
{
    public interface ISqliteStorage : ISqliteStorageBase, IDisposable
    {
        #region MigrationSupport

        void CreateTable(Type type);

        /// <summary>
        /// Compares the indices set in the type as annotations to the indices actually in the table. Adds missing indices not
        /// previously set.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        void MigrateIndexes<T>() where T : ModelBase, new();

        int DropIndex(string indexName);

        void DropTable<T>() where T : ModelBase, new();

        // Bootstrap storage is the name given to the act of putting a database in such a state that it is ready to work with the current app version. It can include
        // the initialization of the storage, and any migration steps needed to ready the database
        void BootstrapStorage();

        void InitializeStorage();

        void InitializeBaseStorage();

        void InitializeAppStorage();

        void MigrateStorage();

        void DropObsoleteTableFields<T>() where T : ModelBase, new();
        #endregion MigrationSupport

        void DestroyStorage();

        void CleanStorage();

        string BackupDatabase();

        /// <summary>
        /// With no options given, neither SetModificationStatus nor UpdateIdx applies.
        /// </summary>
        void Insert<T>(T entity, InsertOptions insertOptions = InsertOptions.None) where T : ModelBase, new();

        void InsertSet<T>(IEnumerable<T> objects, InsertOptions insertOptions = InsertOptions.None) where T : ModelBase, new();

        T Get<T>(Expression<Func<T, bool>> expr) where T : ModelBase, new();

        IEnumerable<T> FindSet<T>(Expression<Func<T, bool>> expr) where T : ModelBase, new();

        IEnumerable<T> FindAll<T>() where T : ModelBase, new();

        void Update<T>(T entity) where T : ModelBase, new();

        /// <summary>
        /// Takes the shape SingleUpdaterBuilder.Build returns: the idx plus property names mapped
        /// to new values.
        /// </summary>
        void Update<T>(int idx, Dictionary<string, object> modifiedProperties) where T : ModelBase, new();

        void UpdateSet<T>(IList<T> objects) where T : ModelBase, new();

        /// <summary>
        /// Takes the shape MultiUpdaterBuilder.Build returns: idx mapped to property names and new
        /// values.
        /// </summary>
        void UpdateSet<T>(Dictionary<int, Dictionary<string, object>> modificationSet) where T : ModelBase, new();

        void Delete(ModelBase entity);

        void DeleteSet(IEnumerable<ModelBase> objects);

        void DeleteAll<T>() where T : ModelBase, new();

        bool Exists<T>(Expression<Func<T, bool>> expr) where T : ModelBase, new();

        int Count<T>(Expression<Func<T, bool>> expr) where T : ModelBase, new();

        /// <summary>
        /// This method should not need to be calle nornally by the replication engine, mappings are made necessary when instatiating the ModelBase for the
        /// first time, but can be forced in diferent scenarios. If the Veldatix.Base.App.Model.Models.OneRecord.RestartingNavVersion becomes set to true, then
        /// these setups are forced via the VeldatixClientBootstrap.ReplicationData() method. Force close and start again to ensure a clean bootstrap. 
        /// This is part of a complicated system to ready the app when NAV had been deliverd a newer version that the app can store, this
        /// only happens to devices that have been turned on ininfrequently, usually during development and test.
        /// </summary>
        void InitializeMappings();
    }
}
