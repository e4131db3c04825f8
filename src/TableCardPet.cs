/*
 * Loads every pid from the PetCards table into a dictionary when the singleton is built, then
 * releases the database manager. GetInfo and count read only this in-memory cache afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLiteClient = Community.CsharpSqlite.SQLiteClient;

public class TableCardPet : Singleton<TableCardPet>
{
	#region data
	SQLiteManager dbm;
	
	/// <summary>
	/// Keyed by pid. Each row stores nothing but the pid.
	/// </summary>
	Dictionary<int, RowCardPet> itemsCache;
	#endregion
	
	
	
	#region table name
	string tblPetCards = "PetCards";
	#endregion

	private TableCardPet ()
	{
		InitDBM ();

		itemsCache = new Dictionary<int, RowCardPet>();

		RowCardPet row;
		SQLiteClient.SqliteDataReader r = dbm.ReadOrderBy (tblPetCards, "pid", " ORDER BY pid ASC") as SQLiteClient.SqliteDataReader;
		while( r.Read() )
		{
			row = new RowCardPet();
			row.pid = r.GetInt32 (0);
			
			// If a pid appears twice, the later row replaces the earlier one.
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

	public RowCardPet GetInfo( int _pid )
	{
		// An unknown pid throws KeyNotFoundException, because the dictionary is indexed without a
		// check.
		return itemsCache [_pid];
	}

	public int count { get{ return itemsCache.Count; } }
} // end class
