/*
 * Scroll list of pet-shop items built from raw JSON. Entries become DProdPet objects, get table
 * data injected, are sorted by card.order, and are wrapped as ItemShopPet.Data whose dataID is
 * their sorted position. Init then centres on the pet with a given pid. A CLICK_PET_SHOP_ITEM
 * event, heard from Awake to OnDestroy, centres on the clicked item, and a gacha result marks the
 * matching pet as owned and refreshes the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



public class PetShopList : ScrollViewBase
{
	#region public functions

	public void Init(List<object> _jsonInfo, int _centerPid, Action<ScrollViewItemBase> _onFocusItem)
	{
		var itemDataList = GetItemDataList(_jsonInfo);
		// Because dataID equals the sorted index, this index is also the dataID to centre on; a
		// pid not in the list gives -1.
		int dataID = GetDataIndexAboutPid(_centerPid, itemDataList);
		onFocusItem = _onFocusItem;
		
		Init("Scene/PanelItems/ItemShopPet", itemDataList, dataID, true);
	}

	public void UpdatePetByGatcha(Dictionary<string, object> _json)
	{
		DProdPet info = new DProdPet(_json, true);

		// Matched by pid, so the gacha payload only has to identify the pet; the existing entry
		// keeps its place and just gets has set.
		int index = itemDataList.FindIndex(e => (e as ItemShopPet.Data).petInfo.card.pid == info.card.pid);
		(itemDataList[index] as ItemShopPet.Data).petInfo.has = true;
		
		SetDataList(itemDataList);
	}

	public void CenterOnByPid(int _pid)
	{
		int dataID = itemDataList.Find(e => (e as ItemShopPet.Data).petInfo.card.pid == _pid).dataID;
		CenterOnDirectly(dataID);
	}
	
	public int GetCurPetCount()
	{
		int totalCount = GetTotalPetCount();
		int curCount = 0;

		for (int i = 0; i < totalCount; i++)
		{
			ItemShopPet.Data curPet = itemDataList[i] as ItemShopPet.Data;
			
			if (curPet.petInfo.has)
			{
				curCount++;
			}
		}

		return curCount;
	}

	public int GetTotalPetCount()
	{
		return itemDataList.Count;
	}

	#endregion



	#region MonoBehaviour functions

	private void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_PET_SHOP_ITEM, OnClickPetShopItem);
	}

	private void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_PET_SHOP_ITEM, OnClickPetShopItem);
		}
	}

	#endregion

	
	
	#region private functions

	private int GetDataIndexAboutPid(int _pid, List<ScrollViewItemBase.DataBase> _itemDataList)
	{
		return _itemDataList.FindIndex(e => (e as ItemShopPet.Data).petInfo.card.pid == _pid);
	}

	private List<DProdPet> ConvertoPetDataList(List<object> _json)
	{
		List<DProdPet> petList = new List<DProdPet>();
		
		for (int i = 0; i < _json.Count; i++)
		{
			petList.Add(new DProdPet(_json[i] as Dictionary<string, object>, false));
		}
		
		Singleton<TablePet>.instance.InjectInfo(petList);
		
		petList.Sort(OrderByDefault);

		return petList;
	}

	private List<ScrollViewItemBase.DataBase> GetItemDataList(List<object> _json)
	{
		List<ScrollViewItemBase.DataBase> dataList = new List<ScrollViewItemBase.DataBase>();
		List<DProdPet> petDataList = ConvertoPetDataList(_json);
		
		for (int i = 0; i < petDataList.Count; i++)
		{
			// dataID is the position after sorting: pets with order 5, 1, 3 in the JSON get
			// dataIDs 2, 0, 1.
			ItemShopPet.Data data = new ItemShopPet.Data(i);
			data.petInfo = petDataList[i];
			dataList.Add(data);
		}

		return dataList;
	}

	private int OrderByDefault(DProdPet _a, DProdPet _b)
	{
		return _a.card.order - _b.card.order;
	}
	
	private void OnClickPetShopItem(EUIEvent _e)
	{
		int dataID = _e.id;
		CenterOn(dataID);
	}
	
	#endregion
}
