/*
 * Opens the local SQLite database, whose default contents ship in StreamingAssets, and brings it
 * up to date with migration SQL stored in a second bundled database. Initialize does its work once
 * and is also called lazily by ExecuteNonQuery and ExecuteQuery. Reset deletes the local file and
 * clears the flag, so the next call sets everything up again. Query errors are logged and reported
 * as false, while migration errors surface as SqliteManagerException.
 */
using System;
using System.IO;
using UnityEngine;


public class SqliteManagerException : Exception
{
	public SqliteManagerException()
	{
	}

	public SqliteManagerException(string message) : base (message)
	{
	}

	public SqliteManagerException (string message, Exception inner) : base (message, inner)
	{
	}
}

public static  class SqliteManager
{
	private const string LocalFileName = "Local.db";
	private const string DefaultFileName = "Default.db";
	private const string MigrateFileName = "Migrate.db";
	
	static string LocalDBPath = Application.persistentDataPath + "/"+LocalFileName;
	
	private static SqliteDatabase LocalDB;
	private static SqliteDatabase MigrateDB;
    public static bool Initialized { get; private set; }
    
	static SqliteManager()
	{
		Initialized = false;
	}
	
	public static void Initialize()
	{
		if(Initialized) {
			return;
		}
			
			
		// A missing bundled file is only logged; setup carries on anyway.
		if(!CheckFileExist(Application.streamingAssetsPath+"/"+DefaultFileName)){
		    Debug.LogError("DefaultDB is not Exist!");
		}
		LocalDB = new SqliteDatabase(LocalFileName, DefaultFileName,false);
		// This version is read only for the log line; CheckMigrate reads it again itself.
		var beginVersion = GetLocalDBVersion();
		Debug.Log("beginVersion : "+beginVersion);
		if(!CheckFileExist(Application.streamingAssetsPath+"/"+MigrateFileName)){
		    Debug.LogError("MigrateDB is not Exist!");
		}
		MigrateDB = new SqliteDatabase(MigrateFileName, MigrateFileName, true);
		CheckMigrate();
			
			// Set only after migration succeeds, so a thrown migration leaves Initialized false
			// and the next call retries.
			Initialized = true;
	    }

    private static void CheckMigrate()
    {
      try{
        var dt = LocalDB.ExecuteQuery("select value from master where key = 'version';");
        int version = int.Parse(dt.Rows[0]["value"].ToString());

        // Migrations run in id order from just above the stored version. With version 3 and rows 4
        // and 5, query 4 runs and the version becomes 4, then query 5 runs and it becomes 5.
        // Because the version is written after each step, a failure midway keeps the earlier steps
        // and a retry resumes after them.
        dt = MigrateDB.ExecuteQuery("select * from migrate where id > "+version+" order by id asc;");
        if(dt.Rows.Count == 0){
          return;
        }
        for(int i=0;i<dt.Rows.Count;i++){
          var query = dt.Rows[i]["query"].ToString();
          LocalDB.ExecuteNonQuery(query);
          var id = int.Parse(dt.Rows[i]["id"].ToString());
          query = "update master set value = " + id + " where key = 'version';";
          LocalDB.ExecuteNonQuery(query);
        }
      }catch(Exception e){
        // Any failure is wrapped with the original as InnerException, including a master table
        // with no version row (Rows[0]) or a non-numeric value.
        throw new SqliteManagerException("migrate failed", e);
      }
    }

	public static void Reset()
	{
		if(CheckFileExist(LocalDBPath)) {
			try{
				File.Delete(LocalDBPath);
			}catch(IOException e) {
				Debug.LogError(e.ToString());
				Debug.LogError("Path : " + LocalDBPath);
			}
		}
		// LocalDB and MigrateDB are not cleared here; the next Initialize replaces them.
		Initialized = false;
	}
	
	private static bool CheckFileExist(string path)
	{
		return File.Exists(path);
	}
	
	/// <summary>
	/// Returns 0 when no version row exists, and the last row's value if there are several.
	/// </summary>
	private static long GetLocalDBVersion()
	{
		string query = "select * from master where key = 'version'";
		DataTable dt = LocalDB.ExecuteQuery(query);
        long version = 0;
        foreach (DataRow row in dt.Rows)
        {
			version = long.Parse((string)row["value"]);
        }
		return version;
	}

	#region 書き込み・読み込み
	public static bool ExecuteNonQuery (string query)
	{
		// Calls Initialize first, so callers need no setup step. Only SqliteException is caught,
		// so other errors, such as a failed migration, still propagate.
		Initialize ();
		try {
			LocalDB.ExecuteNonQuery (query);
		} catch (SqliteException e) {
			Debug.Log(query);
			Debug.LogError(e.ToString());
			return false;
		}
		return true;
	}

	public static bool ExecuteQuery(string query, out DataTable dt)
    {
        Initialize();
		try {
    		dt = LocalDB.ExecuteQuery(query);
		} catch (SqliteException e) {
			Debug.Log(query);
			Debug.LogError(e.ToString());
			// On failure the out table is empty rather than null.
			dt = new DataTable ();
			return false;
		}
		
        return true;

    }
	#endregion

}
