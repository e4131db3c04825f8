/*
 * Reads the CrazyChapters table into memory when the singleton is created, keyed by chapter id,
 * and then clears and closes the database manager. GetChapterInfo serves lookups from that cache
 * alone.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLiteClient = Community.CsharpSqlite.SQLiteClient;

public class TableCrazy : Singleton<TableCrazy>
{
	#region data
	SQLiteManager dbm;
	
	Dictionary<int, RowCrazyChapter> itemsCache;

	#endregion

	#region table name
	string tblChapters = "CrazyChapters";
	#endregion

	private TableCrazy ()
	{
		/*
		 * NEW TABLE : 광란1 chapter
		 */

		InitDBM ();

		// Filled once here and never changed afterwards.
		itemsCache = new Dictionary<int, RowCrazyChapter>();

		RowCrazyChapter row;
		SQLiteClient.SqliteDataReader r = dbm.ReadOrderBy (tblChapters, "id,name,ut,up", " ORDER BY id ASC") as SQLiteClient.SqliteDataReader;
		while( r.Read() )
		{
			row = new RowCrazyChapter();
			// Columns are read by fixed position, so these indexes must follow the order of the
			// column list above.
			row.id = r.GetInt32 (0);
			row.nameKey = r.GetString (1);
			row.unlockType = r.GetInt32 (2);
			row.unlockParam = r.GetInt32 (3);
			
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

	public RowCrazyChapter GetChapterInfo( int _id )
	{
		// Returns null for an id with no chapter row, instead of throwing.
		return itemsCache.Has (_id) ? itemsCache [_id] : null;
	}
} // end class
