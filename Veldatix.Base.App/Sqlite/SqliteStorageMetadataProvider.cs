using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Services;
using SQLite;

namespace Veldatix.Base.App.Sqlite
{
    public class SqliteStorageMetadataProvider : ISqliteStorageMetadataProvider
    {
        private readonly SQLiteConnection _connection;

        public SqliteStorageMetadataProvider(SQLiteConnection connection)
        {
            _connection = connection;
        }

        public string GetTableName<T>()
        {
            // GetMapping derives the name from the type's mapping, so it answers whether or not
            // the table has been created yet.
            var tableInfo = _connection.GetMapping<T>();
            return tableInfo.TableName;
        }

        public string GetTableName(Type type)
        {
            var tableInfo = _connection.GetMapping(type);
            return tableInfo.TableName;
        }

        public long GetSize()
        {
            // Try to get actual size from pragma commands
            try
            {
                var pageSize = _connection.ExecuteScalar<int>("pragma page_size;");
                var pageCount = _connection.ExecuteScalar<int>("pragma page_count;");
                // Page size times page count gives the database size in bytes; for example,
                // 4096-byte pages and 250 pages give 1,024,000.
                return pageSize * pageCount;
            }
            catch
            {
                // Fallback: try to get file size
                try
                {
                    var fileInfo = new FileInfo(_connection.DatabasePath);
                    return fileInfo.Length;
                }
                catch
                {
                    return -1;
                }
            }
        }

        public Dictionary<string, int> GetRecordCounts()
        {
            // Only rows of type table are counted; indexes and other sqlite_master entries are
            // skipped.
            var tablesInfo = _connection.Table<SqliteMaster>().Where(x => x.Type == "table");
            var result = new Dictionary<string, int>();
            foreach (var t in tablesInfo)
                result.SafeAdd(t.Name, getRecordCount(t.Name));
            return result;
        }

        public bool DoesTableExist<T>() where T : ModelBase, new()
        {
            // The table name is bound as a parameter, so it needs no quoting here.
            var queryString = "SELECT count(*) FROM sqlite_master WHERE type='table' AND name=?";
            var tableName = GetTableName<T>();
            var command = _connection.CreateCommand(queryString, tableName);
            var result = command.ExecuteScalar<int>();
            return result > 0;
        }
        
        public bool DoesColumnExist<T>(string propertyName) where T : ModelBase, new()
        {
            if (!DoesTableExist<T>()) return false;

            var tableInfo = _connection.GetMapping<T>();
            // Translates the C# property name to its mapped column name; a property with no mapped
            // column makes the method return false.
            var colName = tableInfo.Columns.FirstOrDefault(c => c.PropertyName == propertyName)?.Name;
            if (colName == null) return false;

            // table_info lists the columns actually present in the database, so a column that is
            // in the model but not yet created is reported as missing.
            var tableResult = _connection.CreateCommand("pragma table_info(\"" + tableInfo.TableName + "\")");
            var tableResultList = tableResult.ExecuteQuery<PragmaTableInfo>();
            
            return tableResultList.Any(col => col.name == colName);
        }
        
        public bool DoesIndexExist<T>(string indexName) where T : ModelBase, new()
        {
            var tableInfo = _connection.GetMapping<T>();
            var indexResult = _connection.CreateCommand("pragma index_list(\"" + tableInfo.TableName + "\")");
            var indextResultList = indexResult.ExecuteQuery<PragmaTableInfo>();
            return indextResultList.Any(x => x.name == indexName);
        }

        private int getRecordCount(string table)
        {
            // Double quotes inside the name are doubled for the quoted identifier, for example a"b
            // becomes "a""b", and a null name becomes an empty identifier.
            return _connection.ExecuteScalar<int>("select count(*) from \"" + (table ?? string.Empty).Replace("\"", "\"\"") + "\"");
        }
    }

    /// <summary>
    /// Maps SQLite's built-in sqlite_master catalog so it can be queried with Table&lt;T&gt;; each
    /// Column attribute names the catalog column the property reads.
    /// </summary>
    [Table("sqlite_master")]
    public class SqliteMaster
    {
        [Column("name")]
        public string Name { get; set; }

        [Column("tbl_name")]
        public string TableName { get; set; }

        [Column("type")]
        public string Type { get; set; }

        [Column("sql")]
        public string Sql { get; set; }

        /// <summary>
        /// Formats the entry as its name followed by its type in parentheses, for example AppConfig
        /// (table).
        /// </summary>
        public override string ToString()
        {
            return $"{Name} ({Type})";
        }

        public bool IsTable() => Type == "table";

        public bool IsIndex() => Type == "index";
    }

    public class PragmaTableInfo
    {
        public string name { get; set; }
    }
}
