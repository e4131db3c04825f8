/*
 * Reads the EventTypes table into a dictionary when the singleton is first built, then clears and
 * closes the database manager. GetInfo answers from that dictionary without querying again.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLiteClient = Community.CsharpSqlite.SQLiteClient;

public class TableEventType : Singleton<TableEventType>
{
	#region data
	SQLiteManager dbm;

	Dictionary<int, RowEventType> itemsCache;

	#endregion

	#region table name
	string tblEventTypes = "EventTypes";
	#endregion

	private TableEventType ()
	{
		/*
		 * NEW TABLE : Event type
		 */

		InitDBM ();
		
		itemsCache = new Dictionary<int, RowEventType>();
		
		RowEventType row;
		SQLiteClient.SqliteDataReader r = dbm.ReadOrderBy (tblEventTypes, "id,name,cond", " ORDER BY id ASC") as SQLiteClient.SqliteDataReader;
		while( r.Read() )
		{
			row = new RowEventType();
			
			// Column counter that advances with each read, so these fields must stay in the
			// column-list order.
			int _ = 0;
			row.id = r.GetInt32 (_); _ ++;
			row.nameKey = r.GetString (_); _ ++;
			row.condKey = r.GetString (_); _ ++;
			
			// A duplicated id keeps the last row read.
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

	public RowEventType GetInfo( int _id )
	{
		// A missing id throws KeyNotFoundException; this lookup does not return null.
		return itemsCache [_id];
	}
} // end class
