/*
 * Coin shop panel. After the open tween it requests SHOP_COIN, builds DProdCoin entries and fills
 * a wrapping scroll list that reuses a small pool of ItemShopCoin rows. OnClick_Buy checks the
 * balance of the product's currency and opens either a buy confirmation or a need-cube/need-coin
 * popup. The confirmation is handed ProcBuy by name, and ProcBuy posts BUY_COIN with analytics
 * around it. Opening and closing the shop are announced with events from InitPanel and Close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelShopCoin : BasePanel
{
	//===============================================================================================================//
	// SERIALIZE
	//===============================================================================================================//
    [SerializeField] private Transform coin;
    [SerializeField] private Transform pivotCoinAU;
    [SerializeField] private GameObject cube;
    public UIScrollView widItemList;
    public UIWrapContent tblItemList;
	//===============================================================================================================//
	// MEMBERS
	//===============================================================================================================//
	public Action onPurchase = () => {};
    private List<DProdCoin> infos;
    private List<ItemShopCoin> items;
    /// <summary>
    /// Maps each product currently shown to the row showing it. A row's old entry is removed when
    /// the row is recycled.
    /// </summary>
    private Dictionary<DProdCoin, ItemShopCoin> info2item;
    /// <summary>
    /// Product from the last OnClick_Buy call. ProcBuy and its callbacks read it.
    /// </summary>
    private DProdCoin cacheInfo;

    private int visibleItemCount = 5;
    /// <summary>
    /// FloorToInt(2.5f) is 2, so at most 5 + 2 = 7 rows are created.
    /// </summary>
    private int visibleItemCountHalf = Mathf.FloorToInt(2.5f);
    private bool itemUpdatable = true;

	//===============================================================================================================//
	// BASE PANEL
	//===============================================================================================================//
	public override void Close()
	{
		DestroyWithTween();
		G.DispatchEvent(EventCreator.CloseShop_Coin());
	}
	
	protected override void InitPanel()
	{
		autoStartTween = false;
		base.InitPanel();
        G.DispatchEvent(EventCreator.OpenShop_Coin());
		StartTweenDelay(() => {
			RequestInfo();
		});
	}

	private void RequestInfo()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		RequestUtil.Api("SHOP_COIN",
			ProcInit_Complete,
			ProcInit_Error);
	}

	private void ProcInit_Error(TYPE_ERROR_MSG _type)
	{	
		// Waits for the open tween before hiding the loader and destroying without a tween.
		DoAfterTweenCompleted(() => {
			PopupControl.ToggleMiniLoadingPopup(false);
			DestroyWithoutTween();
		});
	}

	private void ProcInit_Complete(Dictionary<string, object> _json)
	{
		DoAfterTweenCompleted(() => 
		{
			PopupControl.ToggleMiniLoadingPopup(false);

			infos = new List<DProdCoin>();
			foreach (var v in _json["items"] as List<object>)
			{	
				DProdCoin info = new DProdCoin(v as Dictionary<string, object>);
				infos.Add(info);
			}

			info2item = new Dictionary<DProdCoin, ItemShopCoin>();
	        GameObject _widItemList = tblItemList.gameObject;
	        // Bounds the wrap indices to the product list. With 10 products it is 9.
	        tblItemList.maxIndex = infos.Count - 1;
	        tblItemList.onInitializeItem = OnPopulateListItem;

            items = new List<ItemShopCoin>();
	        // Creates min(7, count) rows, for example 7 for 10 products and 4 for 4.
	        // OnPopulateListItem rebinds them as the list scrolls.
	        for (int i = 0; i < Mathf.Min(visibleItemCount + visibleItemCountHalf, infos.Count); i++)
	        {
	            GameObject _go = NGUITools.AddChild(_widItemList, Resources.Load<GameObject>("Scene/PanelItems/ItemShopCoin"));
				DProdCoin _info = infos[i];
				ItemShopCoin _item = _go.GetComponent<ItemShopCoin>();
	            _item.Init(gameObject, _info);
	            items.Add(_item);
				_item.transform.SetPositionX(i);
	        }

	        tblItemList.SortBasedOnScrollMovement();
		});
	}

    /// <summary>
    /// Binds a recycled row to the product at _realIndex. When itemUpdatable is false, only the
    /// info reference changes. Otherwise the row's old mapping is dropped, the new one is recorded
    /// and the row is re-initialized.
    /// </summary>
    private void OnPopulateListItem(GameObject _go, int _wrapIndex, int _realIndex)
    {
		if (!itemUpdatable)
		{
			_go.GetComponent<ItemShopCoin>().info = infos[_realIndex];
		}
		else
		{
			
			ItemShopCoin _item = _go.GetComponent<ItemShopCoin>();
			DProdCoin _info = _item.info;
			if (null != _info && info2item.Has(_info))
				info2item.Remove(_info);

            _info = infos[_realIndex];
            info2item[_info] = _item;
			_item.Init(gameObject, _info);
		}
    }

	public void OnClick_Buy(DProdCoin _info)
	{
		cacheInfo = _info;
		// Price is compared with the balance of the product's own currency, and an equal balance
		// is enough: a price of 100 with 100 coins opens the confirmation. Any type other than
		// cube is checked against coin.
		if (cacheInfo.moneyType == TYPE_MONEY.cube)
		{
			if (cacheInfo.price <= G.MONEY.cube)
			{
				(PopupControl.OpenPopup(TYPE_POPUP.buyConfirm, gameObject) as PanelBuyConfirm).InitCoinItem(cacheInfo, "ProcBuy");
			}
			else
            {
                PopupControl.OpenPopup(TYPE_POPUP.needCube, owner, historyWithMe);
			}
		}
		else
		{
			if (cacheInfo.price <= G.MONEY.coin)
			{
				(PopupControl.OpenPopup(TYPE_POPUP.buyConfirm, gameObject) as PanelBuyConfirm).InitCoinItem(cacheInfo, "ProcBuy");
			}
			else
            {
            	// The need-coin popup is given the price. The need-cube popup is opened without
            	// it.
            	PanelNeedCoin _panel = PopupControl.OpenPopup(TYPE_POPUP.needCoin, owner, historyWithMe) as PanelNeedCoin;
            	_panel.Init(cacheInfo.price);
			}
		}
	}

	public void OnClick_Close()
	{
		Close();
	}

	private void ProcBuy()
	{
		// Reached by name through the confirmation popup. It tracks the attempt, then posts the
		// product id as pcode.
		PopupControl.ToggleMiniLoadingPopup(true);
		AnalyticService.TrackBuy("COIN_" + cacheInfo.id, 1, string.Empty);
		DRequestParam param = new DRequestParam();
		param.Add("pcode", cacheInfo.id);
		RequestUtil.Api("BUY_COIN", param.ToForm(),
			ProcBuy_Complete,
			ProcBuy_Error);
	}

	private void ProcBuy_Error(TYPE_ERROR_MSG _type)
	{
		// A failed purchase closes the shop with a tween.
		PopupControl.ToggleMiniLoadingPopup(false);
		DestroyWithTween();
	}

	private void ProcBuy_Complete(Dictionary<string, object> _json)
	{
		// Tracks completion with the same COIN_ id, opens the buy-complete popup and runs
		// onPurchase. The shop stays open.
		PopupControl.ToggleMiniLoadingPopup(false);
		AnalyticService.TrackBuyComplete("COIN_" + cacheInfo.id, 1, string.Empty);
		PopupControl.OpenPopup(TYPE_POPUP.buyComplete, null);
		onPurchase();
	}
}
