// The cubie carousel of the legacy my-cubie shop (car twin of PetShopList).
using UnityEngine;
using System.Collections.Generic;
using System;

public class CubieShopList : ScrollViewBase
{
	#region public functions

	/// <summary>
	/// Finds the sorted position of the car whose pid matches _centerPid and passes it as the item
	/// to focus; FindIndex returns -1 when no car matches.
	/// </summary>
	public void Init(List<object> _jsonInfo, int _centerPid, Action<ScrollViewItemBase> _onFocusItem)
	{
		var itemDataList = GetItemDataList(_jsonInfo);
		int dataID = itemDataList.FindIndex(e => (e as ItemShopCar.Data).cubieInfo.card.pid == _centerPid);
		onFocusItem = _onFocusItem;

		Init("Scene/PanelItems/ItemShopCar", itemDataList, dataID, true);
	}

	public void UpdateCubieByGatcha(Dictionary<string, object> _json)
	{
		DProdCar info = new DProdCar(_json, true);

		// Marks the list entry with the pid from the gatcha reply as owned, then redraws the list.
		int index = itemDataList.FindIndex(e => (e as ItemShopCar.Data).cubieInfo.card.pid == info.card.pid);
		(itemDataList[index] as ItemShopCar.Data).cubieInfo.has = true;

		SetDataList(itemDataList);
	}

	public void CenterOnByPid(int _pid)
	{
		// Looks up the dataID by pid, which equals the car's sorted position.
		int dataID = itemDataList.Find(e => (e as ItemShopCar.Data).cubieInfo.card.pid == _pid).dataID;
		CenterOnDirectly(dataID);
	}

	public int GetCurCubieCount()
	{
		// Counts owned entries only; GetTotalCubieCount counts every entry, owned or not.
		return itemDataList.FindAll(e => (e as ItemShopCar.Data).cubieInfo.has).Count;
	}

	public int GetTotalCubieCount()
	{
		return itemDataList.Count;
	}

	#endregion

	#region MonoBehaviour functions

	private void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_CUBIE_SHOP_ITEM, OnClickCubieShopItem);
	}

	private void OnDestroy()
	{
		// The listener is removed only while the dispatcher still exists.
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_CUBIE_SHOP_ITEM, OnClickCubieShopItem);
		}
	}

	#endregion

	#region private functions

	private List<ScrollViewItemBase.DataBase> GetItemDataList(List<object> _json)
	{
		List<DProdCar> cubieList = new List<DProdCar>();
		for (int i = 0; i < _json.Count; i++)
		{
			cubieList.Add(new DProdCar(_json[i] as Dictionary<string, object>, false));
		}
		Singleton<TableCar>.instance.InjectInfo(cubieList);
		// Sorts ascending by card order, so orders 3, 1, 2 become 1, 2, 3.
		cubieList.Sort((_a, _b) => _a.card.order - _b.card.order);

		List<ScrollViewItemBase.DataBase> dataList = new List<ScrollViewItemBase.DataBase>();
		for (int i = 0; i < cubieList.Count; i++)
		{
			// Each entry's dataID is its sorted index, from 0 to n-1, which Init and CenterOnByPid
			// rely on.
			ItemShopCar.Data data = new ItemShopCar.Data(i);
			data.cubieInfo = cubieList[i];
			dataList.Add(data);
		}
		return dataList;
	}

	private void OnClickCubieShopItem(EUIEvent _e)
	{
		// Clicking a shop item centers the carousel on the id carried by the event.
		CenterOn(_e.id);
	}

	#endregion
}
