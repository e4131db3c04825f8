/*
 * Reads stage and chapter rows from the Stages and Chapters tables on each call, without caching.
 * GetInfo queries the stage and then the chapter named by its chapterNo. GetChapterInfo reads a
 * chapter and parses its description column as a bundle number. Both calls open the manager
 * themselves and call Clear, not Close, when they finish.
 */
using UnityEngine;
using SQLiteClient = Community.CsharpSqlite.SQLiteClient;

public class TableStage : Singleton<TableStage>
{
	SQLiteManager dbm;
	
	#region table name
	string tblChapters = "Chapters";
	string tblStages = "Stages";
	#endregion

	/// <summary>
	/// Loads nothing; all data is read when a method is called.
	/// </summary>
	public TableStage ()
	{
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
	
	public RowStage GetInfo( int _id )
	{
		InitDBM ();
		
		RowStage row = new RowStage ();
		row.id = _id;
		
		SQLiteClient.SqliteDataReader r = dbm.Read (tblStages, "chapter_no,stage_no,mode,icon,clear_rt,desc,desc_mission", string.Format ("id={0}", _id)) as SQLiteClient.SqliteDataReader;
		
		// If the stage row is missing, chapterNo keeps its default, and the chapter query below
		// runs with that value.
		if (r.HasRows) {
			r.Read ();
			int _ = 0;
			row.chapterNo = r.GetInt32 (_); _++;
			row.stageNo = r.GetInt32 (_); _++;
			// The mode column is cast to TYPE_GAME_MODE, so it must hold one of that enum's
			// values.
			row.mode = (TYPE_GAME_MODE)r.GetInt32 (_); _++;
			row.icon = r.GetInt32 (_); _++;
			row.clearRt = r.GetInt32 (_); _++;
			row.desc = Localization2.Get( r.GetString (_) ); _++;
			row.descMission = Localization2.Get( r.GetString (_) ); _++;
		}
		
		// The second query reuses r, so the stage row has to be fully read before this line.
		r = dbm.Read (tblChapters, "name,desc", string.Format ("id={0}", row.chapterNo)) as SQLiteClient.SqliteDataReader;
		if (r.HasRows) {
			r.Read ();
			row.chapterName = Localization2.Get( r.GetString (0) );
			row.chapterDesc = Localization2.Get( r.GetString (1) );
		}
		
		Clear ();
		
		return row;
	} // end func
	
	public RowStageChapter GetChapterInfo( int _id )
	{
		InitDBM ();
		
		RowStageChapter row = new RowStageChapter ();
		row.id = _id;
		
		SQLiteClient.SqliteDataReader r = dbm.Read (tblChapters, "name,desc", string.Format ("id={0}", row.id)) as SQLiteClient.SqliteDataReader;
		
		if (!r.HasRows) {
			Clear ();
			return row;
		}
		
		r.Read ();
		row.chapterName = Localization2.Get( r.GetString (0) );
		// Kept raw here, while GetInfo localizes the same column.
		row.chapterDesc = r.GetString (1);
		// An empty or null description gives bundle 0. A value such as "12" gives 12, and any
		// non-numeric text makes int.Parse throw FormatException.
		row.bundle = !string.IsNullOrEmpty (row.chapterDesc) ? int.Parse (row.chapterDesc) : 0;
		
		Clear ();
		
		return row;
	} // end func
}
