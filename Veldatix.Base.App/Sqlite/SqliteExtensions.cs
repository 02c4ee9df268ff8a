/*
 * Helpers that bring an existing table up to date with a mapping by adding the columns it lacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Veldatix.Base.App.Sqlite;

public static class SqliteExtensions
{
	public static IEnumerable<TableMapping.Column> GetColumnsToAdd(this TableMapping requested, List<SQLiteConnection.ColumnInfo> actual)
	{
		// A mapped column counts as present when any existing column matches its name ignoring
		// case, so Message matches message.
		return requested.Columns.Where((TableMapping.Column requestedCol) => actual.All((SQLiteConnection.ColumnInfo actualCol) => string.Compare(requestedCol.Name, actualCol.Name, StringComparison.OrdinalIgnoreCase) != 0));
	}

	public static void AddColumn(this SQLiteConnection connection, TableMapping mapping, TableMapping.Column col)
	{
		connection.Execute("alter table \"" + mapping.TableName + "\" add column " + Orm.SqlDecl(col, true, true), new object[0]);
	}
}
