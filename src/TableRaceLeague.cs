/*
 * Reads the RaceLeagues table into a dictionary keyed by id when the singleton is created, then
 * clears and closes the database manager. GetInfo reads from that dictionary only.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLiteClient = Community.CsharpSqlite.SQLiteClient;

public class TableRaceLeague : Singleton<TableRaceLeague>
{
	#region data
	SQLiteManager dbm;
	
	Dictionary<int, RowRaceLeague> itemsCache;

	#endregion

	#region table name
	string tblRaceLeagues = "RaceLeagues";
	#endregion

	private TableRaceLeague ()
	{
		/*
		 * NEW TABLE : 리그명
		 */

		InitDBM ();

		itemsCache = new Dictionary<int, RowRaceLeague>();

		RowRaceLeague row;
		// Columns 0 to 2 below follow this column list by position.
		SQLiteClient.SqliteDataReader r = dbm.ReadOrderBy (tblRaceLeagues, "id,name,icon", " ORDER BY id ASC") as SQLiteClient.SqliteDataReader;
		while( r.Read() )
		{
			row = new RowRaceLeague();
			row.id = r.GetInt32 (0);
			row.nameKey = r.GetString (1);
			row.icon = r.GetString (2);
			
			// A repeated id overwrites the earlier league.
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

	public RowRaceLeague GetInfo( int _id )
	{
		// An id with no league throws KeyNotFoundException rather than returning null.
		return itemsCache [_id];
	}
} // end class
