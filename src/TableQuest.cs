/*
 * Looks up one quest at a time in the Quests table, with no cache, so each call queries the
 * database. GetInfo reads a row by id, and InjectInfo copies it onto DQuest objects, building a
 * DReward from the three reward columns. The bulk InjectInfo overloads open the manager once and
 * clear and close it after all lookups.
 */
using UnityEngine;
using System.Collections.Generic;
using SQLiteClient = Community.CsharpSqlite.SQLiteClient;

public class TableQuest : Singleton<TableQuest>
{
	SQLiteManager dbm;
	
	#region table name
	string tblQuests = "Quests";
	#endregion

	/// <summary>
	/// Loads nothing up front, unlike the cached tables.
	/// </summary>
	public TableQuest ()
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
	
	public RowQuest GetInfo( int _id, bool _conn )
	{
		// With _conn false, the caller must already have run InitDBM.
		if (_conn)
			InitDBM ();
		
		RowQuest row = new RowQuest ();
		row.id = _id;
		
		SQLiteClient.SqliteDataReader r = dbm.Read (tblQuests, "id,quest_type,order_key,name,reward_type,reward_param,reward_amount,qc_aos", string.Format ("id={0}", _id)) as SQLiteClient.SqliteDataReader;
		
		// An unknown id returns a row with only id set.
		if (!r.HasRows)
		{
			if (_conn)
				Clear ();
			return row;
		}
		
		r.Read ();
		// Starts at 1 to skip the id column, since row.id already comes from the argument.
		int _ = 1;
		row.questType = r.GetInt32 (_); _++;
		row.order = r.GetInt32 (_); _++;
		row.name = Localization2.Get( r.GetString (_) ); _++;
		row.rewardType = r.GetInt32 (_); _++;
		row.rewardParam = r.GetInt32 (_); _++;
		row.rewardAmount = r.GetInt32 (_); _++;
		// The qc_aos column is stored as qid.
		row.qid = r.GetString (_); _++;
		
		// Only Clear runs here; Close is left to the bulk overloads.
		if (_conn)
			Clear ();
		
		return row;
	} // end func
	
	public void InjectInfo( DQuest[] _infos )
	{
		InitDBM ();
		
		int i;
		for (i = 0; i < _infos.Length; i++) {
			InjectInfo( _infos[i], false );
		}
		
		Clear ();
		Close ();
	}
	
	public void InjectInfo( List<DQuest> _infos )
	{
		InitDBM ();
		
		int i;
		for (i = 0; i < _infos.Count; i++) {
			InjectInfo( _infos[i], false );
		}
		
		Clear ();
		Close ();
	}
	
	public void InjectInfo( DQuest _info )
	{
		InjectInfo( _info, true );
	}
	
	/// <summary>
	/// Injects the info.
	/// </summary>
	/// <param name="_info">Info.</param>
	/// <param name="_conn">If set to <c>true</c> conn.</param>
	void InjectInfo( DQuest _info, bool _conn )
	{
		RowQuest _row = GetInfo( _info.id, _conn );
		
		_info.questType = _row.questType;
		_info.order = _row.order;
		_info.name = _row.name;
		// rewardType is cast to TYPE_REWARD, so stored numbers must match that enum's values.
		_info.reward = new DReward((TYPE_REWARD)_row.rewardType, _row.rewardParam, _row.rewardAmount);
		_info.qid = _row.qid;
	} // end func
}
