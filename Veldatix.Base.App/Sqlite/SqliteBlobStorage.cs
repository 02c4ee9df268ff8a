/*
 * Persists SqliteBlob rows through the inherited Connection. Creating, dropping and clearing the
 * table run in transactions, and inserts and updates stamp LastModified first. An insert can fill
 * a missing Idx from the table's highest Idx under a lock, and Update refuses a blob without Idx.
 * BackupDatabase copies the main database next to its file under a timestamped name.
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

public class SqliteBlobStorage : SqliteStorageBase, ISqliteBlobStorage
{
	/// <summary>
	/// Held across the insert and the max(Idx) read, so another insert through this instance cannot
	/// land between them and shift the maximum.
	/// </summary>
	private readonly object _insertLock = new object();

	public SqliteBlobStorage(IBlobStoreConnectionFactory connectionFactory)
		: base(connectionFactory)
	{
	}

	public void InitializeStorage()
	{
		Connection.BeginTransaction();
		Connection.CreateTable<SqliteBlob>(CreateFlags.None);
		Connection.Commit();
	}

	public void DestroyStorage()
	{
		Connection.BeginTransaction();
		Connection.DropTable<SqliteBlob>();
		Connection.Commit();
	}

	public void Dispose()
	{
		Connection.Dispose();
	}

	public void Insert(SqliteBlob blob, bool updateIdx = false)
	{
		insert(blob, updateIdx);
	}

	public SqliteBlob Get(int? idx)
	{
		// A null idx throws InvalidOperationException here, before any query runs.
		int value = idx.Value;
		return Connection.Get<SqliteBlob>((SqliteBlob e) => e.Idx == value);
	}

	public void Update(SqliteBlob blob)
	{
		checkIdxValueNotNull(blob);
		blob.LastModified = DateTime.Now;
		Connection.Update(blob);
	}

	public void Delete(SqliteBlob blob)
	{
		Delete(blob.Idx);
	}

	public void Delete(int? blobIdx)
	{
		Connection.Delete<SqliteBlob>(blobIdx);
	}

	public IEnumerable<SqliteBlob> FindSet(Expression<Func<SqliteBlob, bool>> expr)
	{
		return Connection.Table<SqliteBlob>().Where(expr);
	}

	public void CleanStorage()
	{
		Connection.BeginTransaction();
		Connection.DeleteAll<SqliteBlob>();
		Connection.Commit();
	}

	public string BackupDatabase()
	{
		string databasePath = Connection.DatabasePath;
		// The timestamp goes straight after the base name with no separator, and the original
		// extension stays at the end.
		string backupFileName = Path.GetFileNameWithoutExtension(databasePath) + $"{DateTime.Now:yyyy-MM-dd_HH-mm-ss}" + Path.GetExtension(databasePath);
		string text = Path.Combine(Path.GetDirectoryName(databasePath) ?? string.Empty, backupFileName);
		Connection.Backup(text, "main");
		return text;
	}

	private void insert(SqliteBlob blob, bool updateIdx = false)
	{
		lock (_insertLock)
		{
			blob.LastModified = DateTime.Now;
			Connection.Insert(blob);
			if (!updateIdx)
			{
				return;
			}
			if (!blob.Idx.HasValue)
			{
				string text = blob.GetType().Name;
				// The table name is taken from the runtime type name, so Idx becomes the largest
				// Idx in that table.
				blob.Idx = Connection.ExecuteScalar<int>($"SELECT max(Idx) FROM {text}", new object[0]);
				checkIdxValueNotNull(blob);
			}
		}
	}

	private static void checkIdxValueNotNull(SqliteBlob blob)
	{
		if (!blob.Idx.HasValue)
		{
			throw new ArgumentNullException("blob", "You must fill Idx before updating");
		}
	}
}
