/*
 * Reads the RewardTypes table into a dictionary keyed by id when the singleton is built, then
 * clears and closes the database manager. GetInfo returns entries from that cache without further
 * queries.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLiteClient = Community.CsharpSqlite.SQLiteClient;

/// <summary>
/// reward type 테이블.
/// </summary>
public class TableRewardType : Singleton<TableRewardType>
{
	#region data
	SQLiteManager dbm;

	Dictionary<int, RowRewardType> itemsCache;
	#endregion

	#region table name
	string tblRewardTypes = "RewardTypes";
	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="TableRewardType"/> class.
	/// </summary>
	private TableRewardType ()
	{
		InitDBM ();
		
		itemsCache = new Dictionary<int, RowRewardType>();
		
		RowRewardType row;
		SQLiteClient.SqliteDataReader r = dbm.ReadOrderBy (tblRewardTypes, "id,name,desc,icon", " ORDER BY id ASC") as SQLiteClient.SqliteDataReader;
		while( r.Read() )
		{
			row = new RowRewardType();
			// The counter moves one column per read, so the field order below must match the
			// column list.
			int _ = 0;
			row.id = r.GetInt32 (_); _ ++;
			// Name and description stay as keys here; they are not passed through
			// Localization2.Get.
			row.nameKey = r.GetString (_); _ ++;
			row.descKey = r.GetString (_); _ ++;
			row.icon = r.GetString (_); _ ++;
			
			// A duplicate id keeps the last row read.
			itemsCache[ row.id ] = row;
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

	public RowRewardType GetInfo( int _id )
	{
		// An unknown id throws KeyNotFoundException instead of returning null.
		return itemsCache [_id];
	}

} // end class
