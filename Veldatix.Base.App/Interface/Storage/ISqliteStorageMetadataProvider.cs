/*
 * Declares store metadata: its size, record counts keyed by string, existence checks for a
 * ModelBase type's table, columns and indexes, and table names.
 */
using System.Collections.Generic;

namespace Veldatix.Base.App.Interface.Storage
{
    public interface ISqliteStorageMetadataProvider
    {
        long GetSize();

        Dictionary<string, int> GetRecordCounts();

        bool DoesTableExist<T>() where T : Veldatix.Base.App.Model.BaseClasses.ModelBase, new();

        bool DoesColumnExist<T>(string propertyName) where T : Veldatix.Base.App.Model.BaseClasses.ModelBase, new();

        bool DoesIndexExist<T>(string indexName) where T : Veldatix.Base.App.Model.BaseClasses.ModelBase, new();

        /// <summary>
        /// Unlike the existence checks, GetTableName&lt;T&gt; carries no ModelBase constraint.
        /// </summary>
        string GetTableName<T>();

        string GetTableName(System.Type type);
    }
}
