// The collection (group) column of the cubie or pet inventory: one row per collection with its owned
// count and NEW mark; the picked group is highlighted.
using System.Collections.Generic;
using UnityEngine;

public class InvenGroupListBase : MonoBehaviour
{
	[SerializeField] private bool isPet = false;
	[SerializeField] private UIGrid grid = null;
	[SerializeField] private InvenGroupListItem itemPrefab = null;

	private List<Data> dataList = new List<Data>();
	private List<InvenGroupListItem> itemList = new List<InvenGroupListItem>();
	private int focusGID = -1;

	/// <summary>
	/// Builds one row per collection of the pet or car table, sorted by id. dataList and itemList
	/// are filled in step, so index i of each describes the same row, which UpdateAmount relies on.
	/// </summary>
	public void Init(int _gid)
	{
		focusGID = _gid;
		List<int> _gids = isPet ? Singleton<TablePet>.instance.GetCollectionIds() : Singleton<TableCar>.instance.GetCollectionIds();
		_gids.Sort();
		NGUITools.SetActive(itemPrefab.gameObject, false);
		for (int i = 0; i < _gids.Count; i++)
		{
			dataList.Add(CreateData(_gids[i]));
			InvenGroupListItem _item = NGUITools.AddChild(grid.gameObject, itemPrefab.gameObject).GetComponent<InvenGroupListItem>();
			_item.name = "Group" + _gids[i];
			NGUITools.SetActive(_item.gameObject, true);
			itemList.Add(_item);
		}
		grid.Reposition();
		UpdateAmount();
	}

	public Data GetData(int _gid)
	{
		return dataList.Find(e => e.gid == _gid);
	}

	/// <summary>
	/// Redraws rows from the data made at Init; owned counts and NEW flags are not read again here.
	/// </summary>
	public void UpdateNewMark()
	{
		UpdateAmount();
	}

	public void UpdateAmount()
	{
		for (int i = 0; i < itemList.Count; i++)
		{
			// Only the row whose gid equals focusGID is highlighted; -1 or an unknown gid
			// highlights none.
			itemList[i].Set(dataList[i], dataList[i].gid == focusGID);
		}
	}

	void Awake()
	{
		// Subscribed in Awake, so G.ED must exist by then.
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_GROUP_BTN, OnClickGroupBtn);
	}

	void OnDestroy()
	{
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_GROUP_BTN, OnClickGroupBtn);
		}
	}

	Data CreateData(int _gid)
	{
		RowCollection _collection = isPet ? Singleton<TablePet>.instance.GetCollection(_gid) : Singleton<TableCar>.instance.GetCollection(_gid);
		Data _data = new Data();
		_data.gid = _gid;
		_data.name = Localization2.Get(_collection.nameKey);
		// Example: a collection of five units with three in the purchased list gives level 3 and
		// maxLevel 5, shown as "3/5"; one unit with a NEW key marks the whole group.
		_data.maxLevel = _collection.units.Length;
		for (int i = 0; i < _collection.units.Length; i++)
		{
			int _pid = _collection.units[i];
			if (isPet ? G.ME.purchasedPetList.Exists(e => e.pid == _pid) : G.ME.purchasedCarList.Exists(e => e.pid == _pid))
				_data.level++;
			if (isPet ? UserStorage.HasKey_NewPets(_pid) : UserStorage.HasKey_NewCars(_pid))
				_data.hasNew = true;
		}
		return _data;
	}

	void OnClickGroupBtn(EUIEvent _e)
	{
		// The event's id is the clicked row's gid.
		focusGID = _e.id;
		UpdateAmount();
	}

	public class Data
	{
		public int gid;
		public string name;
		public bool hasNew;
		public int level;
		public int maxLevel;
	}
}
