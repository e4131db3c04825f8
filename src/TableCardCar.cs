/*
 * Loads every pid from the CarCards table into a dictionary when the singleton is built, then
 * releases the database manager. Later lookups and the count read only this cache.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLiteClient = Community.CsharpSqlite.SQLiteClient;

public class TableCardCar : Singleton<TableCardCar>
{
	#region data
	SQLiteManager dbm;
	
	/// <summary>
	/// Keyed by pid. Each row holds only its pid.
	/// </summary>
	Dictionary<int, RowCardCar> itemsCache;
	#endregion
	
	
	
	#region table name
	string tblCarCards = "CarCards";
	#endregion

	private TableCardCar ()
	{
		InitDBM ();

		itemsCache = new Dictionary<int, RowCardCar>();

		RowCardCar row;
		SQLiteClient.SqliteDataReader r = dbm.ReadOrderBy (tblCarCards, "pid", " ORDER BY pid ASC") as SQLiteClient.SqliteDataReader;
		while( r.Read() )
		{
			row = new RowCardCar();
			row.pid = r.GetInt32 (0);

			// A repeated pid overwrites the earlier entry.
			itemsCache[ row.pid ] = row;
		}

		Clear ();
		Close ();
	}

	private void InitDBM()
	{
		if( dbm == null )
		{
			dbm = SQLiteManager.instance;
		}
	}

	public void Clear()
	{
		if( dbm != null ) dbm.Clear();
		dbm = null;
	}
	
	public void Close()
	{
		if( dbm != null ) dbm.Close();
		dbm = null;
	}

	public RowCardCar GetInfo( int _pid )
	{
		// Indexes the dictionary directly, so an unknown pid throws KeyNotFoundException rather
		// than returning null.
		return itemsCache [_pid];
	}

	public int count { get{ return itemsCache.Count; } }
} // end class
