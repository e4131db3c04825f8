/*
 * Loads the RaceRewards table into a list ordered by id when the singleton is built, then clears
 * and closes the database manager. GetInfo picks a row by position, and GetInfos hands out the
 * list itself.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLiteClient = Community.CsharpSqlite.SQLiteClient;

public class TableRaceReward : Singleton<TableRaceReward>
{
	#region data
	SQLiteManager dbm;
	
	/// <summary>
	/// Kept in ascending id order by the query below, which GetInfo depends on.
	/// </summary>
	List<RowRaceReward> items;

	#endregion

	#region table name
	string tblRaceRewards = "RaceRewards";
	#endregion

	private TableRaceReward ()
	{
		/*
		 * NEW TABLE : race reward info
		 */

		InitDBM ();

		items = new List<RowRaceReward>();

		RowRaceReward row;
		SQLiteClient.SqliteDataReader r = dbm.ReadOrderBy (tblRaceRewards, "id,name,reward_type,reward_param,reward_amount", " ORDER BY id ASC") as SQLiteClient.SqliteDataReader;
		while( r.Read() )
		{
			row = new RowRaceReward();
			
			int _ = 0;
			row.id = r.GetInt32 (_); _ ++;
			row.nameKey = r.GetString (_); _ ++;
			row.rewardType = r.GetInt32 (_); _ ++;
			row.rewardParam = r.GetInt32 (_); _ ++;
			row.rewardAmount = r.GetInt32 (_); _ ++;

			// Rows are appended, not keyed, so a row's position follows from its order in the
			// result.
			items.Add( row );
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

	public RowRaceReward GetInfo( int _id )
	{
		// Treats ids as 1-based positions: id 1 reads index 0 and id 3 reads index 2. This holds
		// only when ids run 1, 2, 3 with no gaps. Otherwise another row is returned, or
		// ArgumentOutOfRangeException is thrown.
		return items[_id-1];
	}
	
	public List<RowRaceReward> GetInfos()
	{
		// Returns the cached list itself, so changes made by a caller alter the table's data.
		return items;
	}
} // end class
