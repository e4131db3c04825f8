/*
 * Drives the three booster toggles on a pre-game panel and keeps the player's coin and cube
 * balances in step with them. Init builds one DProdItemBoost per slot and then runs Check, which
 * reapplies the selections stored by the subclass through GetSaveData and Save. A slot with
 * inventory is selected by taking one from the shown count, and a slot without inventory is
 * selected by buying it at once from G.MONEY. Clear undoes those purchases and deselects every
 * slot; it runs on Refresh and on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BoosterBase : MonoBehaviour
{
	//------------------------- Field -----------------------------
	[SerializeField] private List<ItemShopBoost> boostItems;

	public abstract int[] GetSaveData();

	public abstract void Save( int[] _infoList );

	//------------------------- Init -----------------------------
	public void Init()
	{
		TYPE_REWARD[] types = new TYPE_REWARD[] {TYPE_REWARD.booster1, TYPE_REWARD.booster2, TYPE_REWARD.booster3};
		
		for( int i = 0 ; i < 3 ; i++ )
		{
			DProdItemBoost info = new DProdItemBoost( types[i] );
			boostItems[i].Init( gameObject, info );
		}

		Check();
	}

	public void Refresh()
	{
		Clear();
		Check();
	}

	public void UpdateAmount( TYPE_REWARD _type )
	{
		// FindIndex returns -1 for a type that has no slot, and the method then does nothing.
		int index = boostItems.FindIndex( ( e ) => e.info.type == _type );

		if( index == -1 )
		{
			return;
		}

		boostItems[index].info.count = G.ME.GetItemCount( _type );
	}

	public void TrackBuy( string _where )
	{
		for( int i = 0 ; i < boostItems.Count ; i++ )
		{
			// Only boosters bought with money on this panel are reported: a selected slot whose
			// inventory is zero. Slot 1 is reported as BOOSTER_2.
			if( boostItems[i].isSelected && boostItems[i].info.count <= 0 )
			{
				AnalyticService.TrackBuy( string.Format( "BOOSTER_{0}", i + 1 ), 1, _where );
			}
		}
	}

	public string GetBoosterInfoForServer()
	{
		string ret = string.Empty;

		for( int i = 0 ; i < boostItems.Count ; i++ )
		{
			// One character per slot in slot order; with the first and third selected the result
			// is "101".
			ret += boostItems[i].isSelected ? "1" : "0";
		}

		return ret;
	}

	public void ClearSaveData()
	{
		UserStorage.Game.boosterLockAdv = new int[3];
		UserStorage.Game.boosterLockCrazy = new int[3];
		UserStorage.Game.boosterLockRace = new int[3];
	}

	//-------------------------- Event -----------------------------
	public void SyncCoin( int _coin )
	{
		G.MONEY.coin = _coin;
	}

	//-------------------------- Data ------------------------------ ------
	public void Clear()
	{
		for( int i = 0 ; i < boostItems.Count ; i++ )
		{
			ItemShopBoost boost = boostItems[i];

			// This leaves the whole loop, so any later slots are not reset either.
			if( boost == null || boost.info == null ) { return; }

			boost.count = boost.info.count;

			// A selected slot with no inventory was paid for when it was selected, so its price
			// goes back to the same currency.
			if( boost.isSelected && boost.info.count <= 0 )
			{
				if( boost.info.moneyType == TYPE_MONEY.coin )
				{
					G.MONEY.coin += boost.info.price;
				}
				else
				{
					G.MONEY.cube += boost.info.price;
				}
			}

			boost.isSelected = false;
			boost.Refresh();
		}
	}

	//------------------------- Event ----------------------------
	private void OnDestroy()
	{
		Clear();
	}
	
	//------------------------- Logic -----------------------------
	private void Check()
	{
		// The saved array needs at least one entry per slot; a 1 means the slot was selected when
		// the panel was last saved.
		int[] boosterLockList = GetSaveData();

		for( int i = 0 ; i < boostItems.Count ; i++ )
		{
			ItemShopBoost boost = boostItems[i];
			
			if( boosterLockList[i] == 1 )
			{
                if (boost.info.count > 0)
                {
					// After Clear, isSelected is false, so this selects the slot and the shown
					// count drops by one.
					boost.isSelected = !boost.isSelected;
					boost.count += boost.isSelected ? -1 : 1;
					boost.Refresh();
				}
				else
				{
					// A saved selection that can no longer be paid for stays unselected, and the 0
					// written below removes it from the save.
					if (boost.info.moneyType == TYPE_MONEY.coin && G.MONEY.coin >= boost.info.price)
					{
						G.MONEY.coin -= boost.info.price;
						boost.isSelected = true;
						boost.Refresh();
					}
					else if (boost.info.moneyType == TYPE_MONEY.cube && G.MONEY.cube >= boost.info.price)
					{
						G.MONEY.cube -= boost.info.price;
						boost.isSelected = true;
						boost.Refresh();
					}
				}
			}

			boosterLockList[i] = boost.isSelected ? 1 : 0;
		}

		Save( boosterLockList );
	}

	public void OnClick_Boost( ItemShopBoost _item )
	{
		// 부스터를 소유하고 있는가?
		if( _item.info.count > 0 )
		{
			// Inventory에서 감소하는 것을 보여준다.
			_item.isSelected = !_item.isSelected;
			_item.count += _item.isSelected ? -1 : 1;
			_item.Refresh();
		}
		else
		{
			// Deselecting a slot that was bought refunds it, so the same slot can be toggled on
			// and off without loss.
			if( _item.isSelected )
			{
				if( _item.info.moneyType == TYPE_MONEY.coin )
				{
					G.MONEY.coin += _item.info.price;
				}
				else
				{
					G.MONEY.cube += _item.info.price;
				}

				_item.isSelected = false;
				_item.Refresh();
			}
			else if( _item.info.moneyType == TYPE_MONEY.coin && G.MONEY.coin >= _item.info.price )
			{
				G.MONEY.coin -= _item.info.price;
				_item.isSelected = true;
				_item.Refresh();
			}
			else if( _item.info.moneyType == TYPE_MONEY.cube && G.MONEY.cube >= _item.info.price )
			{
				G.MONEY.cube -= _item.info.price;
				_item.isSelected = true;
				_item.Refresh();
			}// 코인이나 큐브등이 부족한 형태
			else if (_item.info.moneyType == TYPE_MONEY.coin)
			{
				var panelNeedMoney = PopupControl.OpenPopup(TYPE_POPUP.needCoin, gameObject) as PanelNeedCoin;
				panelNeedMoney.Init(_item.info.price);
			}
			else
            {
				PopupControl.OpenPopup(TYPE_POPUP.needCube, gameObject);
			}
		}

		// Every click saves the current selections, so Check can restore them on the next Init or
		// Refresh.
		int[] boosterLockList = GetSaveData();

		for( int i = 0 ; i < boostItems.Count ; i++ )
		{
			boosterLockList[i] = boostItems[i].isSelected ? 1 : 0;
		}

		Save( boosterLockList );
	}
}
