/*
 * Gives access to Eventlog rows through the inherited Connection. The constructor creates the
 * table when it is missing, or adds any mapped columns the existing table lacks, so the other
 * methods can rely on the current schema. DeleteAll and CleanStorage do the same thing, and
 * BackupDatabase writes a timestamped copy next to the database file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using SQLite;

namespace Veldatix.Base.App.Sqlite;

public class SqliteEventlogStorage : SqliteStorageBase, ISqliteEventlogStorage
{
	public SqliteEventlogStorage(IEventlogStoreConnectionFactory connectionFactory)
		: base(connectionFactory)
	{
		createTableIfDoesntExist();
	}

	public void Insert(Eventlog eventlog)
	{
		Connection.Insert(eventlog);
	}

	public IEnumerable<Eventlog> FindSet(Expression<Func<Eventlog, bool>> expr)
	{
		return Connection.Table<Eventlog>().Where(expr);
	}

	public IEnumerable<Eventlog> FindAll()
	{
		return Connection.Table<Eventlog>();
	}

	public void DeleteSet(IEnumerable<Eventlog> entryList)
	{
		foreach (Eventlog entry in entryList)
		{
			// Each row is deleted on its own, outside a transaction, so an exception part way
			// through leaves the earlier deletions in place.
			Connection.Delete(entry);
		}
	}

	public void DeleteAll()
	{
		Connection.BeginTransaction();
		Connection.DeleteAll<Eventlog>();
		Connection.Commit();
	}

	public void Dispose()
	{
		Connection.Dispose();
	}

	public void CleanStorage()
	{
		Connection.BeginTransaction();
		Connection.DeleteAll<Eventlog>();
		Connection.Commit();
	}

	public string BackupDatabase()
	{
		string databasePath = Connection.DatabasePath;
		string backupFileName = Path.GetFileNameWithoutExtension(databasePath) + $"{DateTime.Now:yyyy-MM-dd_HH-mm-ss}" + Path.GetExtension(databasePath);
		string text = Path.Combine(Path.GetDirectoryName(databasePath) ?? string.Empty, backupFileName);
		Connection.Backup(text, "main");
		return text;
	}

	private void createTableIfDoesntExist()
	{
		TableMapping mapping = Connection.GetMapping<Eventlog>(CreateFlags.None);
		List<SQLiteConnection.ColumnInfo> tableInfo = Connection.GetTableInfo(mapping.TableName);
		// No column info means the table does not exist yet.
		if (tableInfo.Count == 0)
		{
			Connection.CreateTable<Eventlog>(CreateFlags.None);
			return;
		}
		// Only new columns are added, so removed or retyped properties leave the existing columns
		// unchanged.
		foreach (TableMapping.Column item in mapping.GetColumnsToAdd(tableInfo))
		{
			Connection.AddColumn(mapping, item);
		}
	}
}
