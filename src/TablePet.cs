/*
 * Caches the pet collection and collection-skill tables when the singleton is first built, and
 * reads single pet rows from the Pets table on demand. The constructor opens the shared
 * SQLiteManager through InitDBM, fills three dictionaries, then clears and closes it, leaving dbm
 * null. GetInfo loads one pet by pid, and the InjectInfo overloads copy that row onto DPet
 * objects. The bulk overloads open the manager once, pass false so each lookup skips opening and
 * clearing, and clear and close it when done.
 */
using System.Collections.Generic;

using UnityEngine;
using SQLiteClient = Community.CsharpSqlite.SQLiteClient;

/// <summary>
/// 펫 테이블
/// </summary>
public class TablePet : Singleton<TablePet>
{
	#region data
	/// <summary>
	/// Holds the manager only between InitDBM and the next Clear or Close; GetInfo with _conn false
	/// relies on it already being set.
	/// </summary>
	SQLiteManager dbm;

	/// <summary>
	/// Keyed by group_id.
	/// </summary>
	Dictionary<int, RowCollection> collections;
	/// <summary>
	/// Keyed by group_id * 100 + level, for example group 4 level 1 under 401. Keys stay distinct
	/// only for levels below 100.
	/// </summary>
	Dictionary<int, RowCollectionSkill> skills;
	/// <summary>
	/// Highest level seen per group, used to cap requested levels.
	/// </summary>
	Dictionary<int, int> maxLevels;
	#endregion

	
	#region table name
	string tblPets = "Pets";
	string tblPetCollections = "PetCollections";
	string tblPetCollectionSkills = "PetCollectionSkills";
	#endregion
	
	
	/// <summary>
	/// Initializes a new instance of the <see cref="TablePet"/> class.
	/// </summary>
	private TablePet ()
	{
		InitDBM ();

		SQLiteClient.SqliteDataReader r = null;
		
		// Collections
		collections = new Dictionary<int, RowCollection> ();
		r = dbm.ReadOrderBy (tblPetCollections, "group_id,units,cond,name,desc", " ORDER BY group_id ASC") as SQLiteClient.SqliteDataReader;
		while( r.Read() )
		{
			RowCollection row = new RowCollection();
			// Advances with each column, so the reads below must keep the order of the column
			// list.
			int _ = 0;
			row.group		= r.GetInt32 (  _ ); _++;
			// The units string becomes an int array through ToIntArray.
			row.units   	= r.GetString (  _ ).ToIntArray (); _++;
			row.cond  		= r.GetInt32 (  _ ); _++;
			row.nameKey		= r.GetString (  _ ); _++;
			row.descKey	= r.GetString (  _ ); _++;
			
			// A later row with the same group_id replaces the earlier one.
			collections[ row.group ] = row;
		}
		
		// Collections skill
		skills = new Dictionary<int, RowCollectionSkill> ();
		maxLevels = new Dictionary<int, int> ();
		r = dbm.ReadOrderBy (tblPetCollectionSkills, "group_id,level,icon1,desc1,show1,icon2,desc2,show2", " ORDER BY group_id ASC, level ASC") as SQLiteClient.SqliteDataReader;
		while( r.Read() )
		{
			RowCollectionSkill row = new RowCollectionSkill();
			int _ = 0;
			row.group	= r.GetInt32 (  _ ); _++;
			row.level	= r.GetInt32 (  _ ); _++;
			row.icon1	= r.GetString (  _ ); _++;
			row.desc1Key	= r.GetString (  _ ); _++;
			// The show flags are true only for a stored 1.
			row.show1	= 1 == r.GetInt32 (  _ ); _++;
			row.icon2	= r.GetString (  _ ); _++;
			row.desc2Key	= r.GetString (  _ ); _++;
			row.show2	= 1 == r.GetInt32 (  _ ); _++;
			
			skills[ row.group * 100 + row.level ] = row;
			if( maxLevels.Has( row.group ) )
			{
				// Levels come in ascending order per group, so this ends at the last and highest
				// level; Max keeps it correct even without that order.
				maxLevels[ row.group ] = Mathf.Max( maxLevels[ row.group ], row.level );
			}
			else
			{
				maxLevels[ row.group ] = row.level;
			}
		}

		// Releases the manager after loading. GetInfo reacquires it through InitDBM when asked to.
		Clear ();
		Close ();
	} // end constructor
	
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

	#region collections
	/// <summary>
	/// Gets the collection ids.
	/// </summary>
	/// <returns>The collection ids.</returns>
	public List<int> GetCollectionIds()
	{
		// A fresh copy of the keys, independent of the cache.
		return new List<int>( collections.Keys );
	}
	
	/// <summary>
	/// Gets the collection.
	/// </summary>
	/// <returns>The collection.</returns>
	/// <param name="_group">Group.</param>
	public RowCollection GetCollection( int _group )
	{
		return collections.Has (_group) ? collections[ _group ] : null;
	}
	
	/// <summary>
	/// Gets the collection skill.
	/// </summary>
	/// <returns>The collection skill.</returns>
	/// <param name="_group">Group.</param>
	/// <param name="_level">Level.</param>
	public RowCollectionSkill GetCollectionSkill( int _group, int _level )
	{
		// Caps the level at the group's maximum. If a group tops out at 3, asking for level 9 uses
		// 3, giving key 403 for group 4. Unknown groups keep the requested level unchanged.
		_level = maxLevels.Has (_group) ? Mathf.Min (maxLevels [_group], _level) : _level;

		int _key = _group * 100 + _level;

		// Returns null if nothing is stored under the computed key.
		return skills.Has (_key) ? skills[ _key ] : null;
	}
	#endregion
	

	
	
	/// <summary>
	/// Gets the info.
	/// </summary>
	/// <returns>The info.</returns>
	/// <param name="_pid">Pid.</param>
	/// <param name="_conn">If set to <c>true</c> conn.</param>
	public RowPet GetInfo( int _pid, bool _conn )
	{
		// When _conn is false, dbm must already be open from the caller.
		if (_conn)
			InitDBM ();
		
		RowPet row = new RowPet ();
		row.pid = _pid;
		
		SQLiteClient.SqliteDataReader r = dbm.Read (tblPets, "mid,order_key,group_id,grade,is_reward,name,desc_long,desc_short,desc_get", string.Format ("pid={0}", _pid)) as SQLiteClient.SqliteDataReader;
		
		// A pid without a row yields a RowPet carrying only its pid. The manager is cleared only
		// if this call opened it.
		if (!r.HasRows)
		{
			if (_conn)
				Clear ();
			return row;
		}
		
		r.Read ();
		int _ = 0;
		row.mid = r.GetInt32 (_); _++;
		row.order = r.GetInt32 (_); _++;
		row.group = r.GetInt32 (_); _++;
		row.grade = r.GetInt32 (_); _++;
		row.isReward = r.GetInt32 (_) == 1; _++;
		// The text columns are keys, resolved through Localization2.Get before they are stored.
		row.name = Localization2.Get( r.GetString (_) ); _++;
		row.descLong = Localization2.Get ( r.GetString (_) ); _++;
		row.descShort = Localization2.Get ( r.GetString (_) ); _++;
		row.descGet = Localization2.Get ( r.GetString (_) ); _++;
		
		// Clears but does not close; the bulk overloads do both.
		if (_conn)
			Clear ();
		
		return row;
	} // end func
	
	public void InjectInfo( DProdPet[] _infos )
	{
		InitDBM ();
		
		int i;
		for (i = 0; i < _infos.Length; i++) {
			// false tells each lookup to reuse the manager opened above.
			InjectInfo( _infos[i].card, false );
		}
		
		Clear ();
		Close ();
	}
	
	public void InjectInfo( DPet[] _infos )
	{
		InitDBM ();
		
		int i;
		for (i = 0; i < _infos.Length; i++) {
			InjectInfo( _infos[i], false );
		}
		
		Clear ();
		Close ();
	}
	
	public void InjectInfo( List<DPet> _infos )
	{
		InitDBM ();
		
		int i;
		for (i = 0; i < _infos.Count; i++) {
			InjectInfo( _infos[i], false );
		}
		
		Clear ();
		Close ();
	}
	
	public void InjectInfo( List<DProdPet> _infos )
	{
		InitDBM ();
		
		int i;
		for (i = 0; i < _infos.Count; i++) {
			InjectInfo( _infos[i].card, false );
		}
		
		Clear ();
		Close ();
	}
	
	public void InjectInfo( DProdPet _info )
	{
		InjectInfo (_info.card, true);
	}
	
	public void InjectInfo( DPet _info )
	{
		InjectInfo( _info, true );
	}
	
	/// <summary>
	/// Injects the info.
	/// </summary>
	/// <param name="_info">Info.</param>
	/// <param name="_conn">If set to <c>true</c> conn.</param>
	void InjectInfo( DPet _info, bool _conn )
	{
		// A missing pid leaves the copied fields at the defaults of a new RowPet.
		RowPet _row = GetInfo( _info.pid, _conn );
		
		_info.mid = _row.mid;
		_info.grade = _row.grade;
		_info.group = _row.group;
		_info.order = _row.order;
		_info.isReward = _row.isReward;
		_info.name = _row.name;
		_info.descLong = _row.descLong;
		_info.descShort = _row.descShort;
		_info.descGet = _row.descGet;
	} // end func
} // end class
