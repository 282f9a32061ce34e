// Stand-in of the Unity SQLite plug-in (SQLiteUnityKit-style SqliteDatabase, SqliteException, DataTable, DataRow),
// handing on to the NuGet package Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class SqliteException : Exception
{
	public SqliteException(string message) : base(message)
	{
	}

	public SqliteException(string message, Exception inner) : base(message, inner)
	{
	}
}

public class DataRow : Dictionary<string, object>
{
	new public object this[string column]
	{
		get
		{
			object value;
			if (TryGetValue(column, out value))
			{
				return value;
			}
			return null;
		}
		set
		{
			base[column] = value;
		}
	}
}

public class DataTable
{
	public List<string> Columns = new List<string>();
	public List<DataRow> Rows = new List<DataRow>();

	public void AddRow(object[] values)
	{
		var row = new DataRow();
		for (int i = 0; i < values.Length; i++)
		{
			row[Columns[i]] = values[i];
		}
		Rows.Add(row);
	}
}

public class SqliteDatabase
{
	private string connectionString;

	public SqliteDatabase(string dbName, string defaultDbName, bool flag)
	{
		string path = Path.Combine(Application.persistentDataPath, dbName);
		if (flag || !File.Exists(path))
		{
			string source = Path.Combine(Application.streamingAssetsPath, defaultDbName);
			string sql = Path.ChangeExtension(source, ".sql");
			// .sql が .db より新しければ作り直す
			if (File.Exists(sql) && (!File.Exists(source) || File.GetLastWriteTimeUtc(sql) > File.GetLastWriteTimeUtc(source)))
			{
				Build(source, sql);
			}
			File.Copy(source, path, true);
		}
		connectionString = ConnectionString(path);
	}

	// .sql から .db を作る (別名で作ってから置き換えるので、作りかけの .db は見えない)
	private static void Build(string dbPath, string sqlPath)
	{
		string temp = dbPath + "." + Guid.NewGuid().ToString("N") + ".tmp";
		try
		{
			using (var connection = new SqliteConnection(ConnectionString(temp)))
			{
				connection.Open();
				using (var command = connection.CreateCommand())
				{
					command.CommandText = File.ReadAllText(sqlPath);
					command.ExecuteNonQuery();
				}
			}
			File.Move(temp, dbPath, true);
		}
		catch (Microsoft.Data.Sqlite.SqliteException e)
		{
			File.Delete(temp);
			throw new SqliteException(sqlPath + ": " + e.Message, e);
		}
	}

	private static string ConnectionString(string path)
	{
		var builder = new SqliteConnectionStringBuilder();
		builder.DataSource = path;
		builder.Pooling = false;
		return builder.ToString();
	}

	public DataTable ExecuteQuery(string query)
	{
		if (string.IsNullOrWhiteSpace(query))
		{
			throw new SqliteException("empty query");
		}
		var dataTable = new DataTable();
		try
		{
			using (var connection = new SqliteConnection(connectionString))
			{
				connection.Open();
				using (var command = connection.CreateCommand())
				{
					command.CommandText = query;
					using (var reader = command.ExecuteReader())
					{
						for (int i = 0; i < reader.FieldCount; i++)
						{
							dataTable.Columns.Add(Regex.Replace(reader.GetName(i), @"^[A-Za-z_][A-Za-z0-9_]*\.", ""));
						}
						while (reader.Read())
						{
							var values = new object[reader.FieldCount];
							for (int i = 0; i < reader.FieldCount; i++)
							{
								values[i] = Value(reader.GetValue(i));
							}
							dataTable.AddRow(values);
						}
					}
				}
			}
		}
		catch (Microsoft.Data.Sqlite.SqliteException e)
		{
			throw new SqliteException(e.Message, e);
		}
		return dataTable;
	}

	public void ExecuteNonQuery(string query)
	{
		if (string.IsNullOrWhiteSpace(query))
		{
			throw new SqliteException("empty query");
		}
		try
		{
			using (var connection = new SqliteConnection(connectionString))
			{
				connection.Open();
				using (var command = connection.CreateCommand())
				{
					command.CommandText = query;
					command.ExecuteNonQuery();
				}
			}
		}
		catch (Microsoft.Data.Sqlite.SqliteException e)
		{
			throw new SqliteException(e.Message, e);
		}
	}

	private static object Value(object value)
	{
		if (value is DBNull)
		{
			return null;
		}
		if (value is long)
		{
			long l = (long)value;
			if (l >= int.MinValue && l <= int.MaxValue)
			{
				return (int)l;
			}
		}
		return value;
	}
}
