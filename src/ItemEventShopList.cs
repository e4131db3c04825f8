/*
 * Renders one event shop row from a Data record and sends its buy button to a purchase path.
 * SetData runs a fixed sequence that sets the block overlay, duplicate mark, countdown, name,
 * image and purchase-way view from the record. OnClick_Buy then picks a handler by product type.
 * Random boxes are requested from the server directly for bube, or after a successful rewarded ad,
 * and both success paths show the first reward and dispatch a purchase event. Packages open a
 * confirm popup instead, or a duplicate warning when the player already owns a reward car or pet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemEventShopList : ScrollViewItemBase
{
	public enum ProductType
	{
		None = -1,
		RandomBox,
		Package
	}

	public enum PurchaseWay
	{
		None = -1,
		Normal,
		Free,
		Ad
	}

	public class Data : DataBase
	{
		public string id = string.Empty;

		public string sid = string.Empty;

		public ProductType productType = ProductType.None;

		public string imgUrl = string.Empty;

		public int price;

		public int remainFree;

		public int remainAd;

		public bool block;

		public TYPE_MONEY moneyType = TYPE_MONEY.bube;

		public List<DReward> rewardList = new List<DReward>();

		public string name = string.Empty;

		public Data(int _dataID)
			: base(_dataID)
		{
		}
	}

	[SerializeField]
	private UILabel lbName;

	[SerializeField]
	private GameObject remainTimeObj;

	[SerializeField]
	private UIButton btnBuy;

	[SerializeField]
	private GameObject block;

	[SerializeField]
	private EventShopProductImage productImage;

	[SerializeField]
	private GameObject overlapMark;

	/// <summary>
	/// Handlers are indexed by (int)ProductType, so the Add order in Awake must match the enum:
	/// RandomBox at 0, Package at 1.
	/// </summary>
	private List<Action> productBuyer = new List<Action>();

	private BasePanel _basePanel;

	private Data realData;

	public override void SetData(DataBase _data)
	{
		base.SetData(_data);
		// _data must be a Data, because every step below reads realData.
		realData = _data as Data;
		SetActive(!realData.block);
		SetOverlapMark();
		SetRemainTime();
		SetName();
		SetProductImage();
		SetPurchaseWay();
	}

	private void Awake()
	{
		productBuyer.Add(OnClickBuy_RandomBox);
		productBuyer.Add(OnClickBuy_Package);
		EventDelegate.Set(btnBuy.onClick, OnClick_Buy);
		// When a countdown started in SetRemainTime runs out, OnEnd_RemainTime dispatches
		// EventShopItemEnabled.
		GetComponent<RemainTimer>().Init(OnEnd_RemainTime);
		remainTimeObj.SetActive(false);
	}

	private void Start()
	{
		// The purchase callbacks read historyWithMe from this panel, so they assume the row sits
		// under a BasePanel.
		_basePanel = GetComponentInParent<BasePanel>();
	}

	private void SetActive(bool _enabled)
	{
		// Ad rows are also disabled when the ad provider's last request failed, whatever block
		// says.
		if (realData.moneyType == TYPE_MONEY.ad && SingletonMB<FyberManager>.instance.requestFail)
		{
			_enabled = false;
		}
		block.SetActive(!_enabled);
		btnBuy.isEnabled = _enabled;
	}

	private void SetOverlapMark()
	{
		List<DReward> overlapProductInfo = GetOverlapProductInfo();
		bool flag = 0 < overlapProductInfo.Count;
		NGUITools.SetActive(overlapMark, flag);
	}

	/// <summary>
	/// Only ad rows get a countdown. A blocked row with a failed ad request waits for the next free
	/// item. A blocked row otherwise waits for the sooner of free and ad, e.g. remainFree 300 and
	/// remainAd 120 give 120. An unblocked row with a failed request also waits for the next free
	/// item.
	/// </summary>
	private void SetRemainTime()
	{
		remainTimeObj.SetActive(false);
		if (realData.moneyType != TYPE_MONEY.ad)
		{
			return;
		}
		if (realData.block)
		{
			if (SingletonMB<FyberManager>.instance.requestFail)
			{
				GetComponent<RemainTimer>().Set(GetRemainToNextFree());
			}
			else
			{
				GetComponent<RemainTimer>().Set(GetShortRemainBetweenFreeAndAd());
			}
			remainTimeObj.SetActive(true);
		}
		else if (SingletonMB<FyberManager>.instance.requestFail)
		{
			remainTimeObj.SetActive(true);
			GetComponent<RemainTimer>().Set(GetRemainToNextFree());
		}
	}

	private int GetRemainToNextFree()
	{
		return realData.remainFree;
	}

	private int GetRemainToNextAd()
	{
		return realData.remainAd;
	}

	private int GetShortRemainBetweenFreeAndAd()
	{
		return Math.Min(realData.remainFree, realData.remainAd);
	}

	private void SetProductImage()
	{
		// With an empty URL the image view is left as it was.
		if (!(string.Empty == realData.imgUrl))
		{
			productImage.Set(realData.imgUrl, realData.rewardList);
		}
	}

	private void SetPurchaseWay()
	{
		GetComponent<EventShopPurchaseWay>().Init(realData);
	}

	private void SetName()
	{
		// For bube and ad rows, the first reward's name replaces the row name when rewards exist.
		if (realData.moneyType == TYPE_MONEY.bube || realData.moneyType == TYPE_MONEY.ad)
		{
			if (ListExtensions.IsNullOrEmpty(realData.rewardList))
			{
				lbName.text = realData.name;
			}
			else
			{
				lbName.text = realData.rewardList[0].name;
			}
		}
		else
		{
			lbName.text = realData.name;
		}
	}

	private List<DReward> GetOverlapProductInfo()
	{
		List<DReward> list = new List<DReward>();
		for (int i = 0; i < realData.rewardList.Count; i++)
		{
			DReward _reward = realData.rewardList[i];
			int num = -1;
			if (_reward.type == TYPE_REWARD.car)
			{
				// A reward counts as owned when a purchased car or pet has a pid equal to its
				// param. Other reward types never count.
				num = G.ME.purchasedCarList.FindIndex((DCar e) => e.pid == _reward.param);
			}
			else if (_reward.type == TYPE_REWARD.pet)
			{
				num = G.ME.purchasedPetList.FindIndex((DPet e) => e.pid == _reward.param);
			}
			if (num != -1)
			{
				list.Add(realData.rewardList[i]);
			}
		}
		// Sorting puts the lower TYPE_REWARD value first, which decides the reward the duplicate
		// warning shows.
		list.Sort((DReward _a, DReward _b) => (int)(_a.type - _b.type));
		return list;
	}

	private void OpenPanel_OverlapPurchaseConfirm(DReward _data, bool _canBuy)
	{
		PanelOverlapPurchaseConfirm panelOverlapPurchaseConfirm = PopupControl.OpenPopup(TYPE_POPUP.overlapPurchaseConfirm, base.gameObject) as PanelOverlapPurchaseConfirm;
		panelOverlapPurchaseConfirm.Init(_data, realData, _canBuy);
	}

	private void OpenPanel_PackagePurchaseConfirm()
	{
		PanelPackagePurchaseConfirm panelPackagePurchaseConfirm = PopupControl.OpenPopup(TYPE_POPUP.packagePurchaseConfirm, base.gameObject) as PanelPackagePurchaseConfirm;
		panelPackagePurchaseConfirm.Init(realData);
	}

	private void WatchAd()
	{
		// The block screen stays up until OnComplete_WatchAd closes it, whatever the result.
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		AnalyticService.TrackWatch("EVENT_" + realData.id, string.Empty);
		bool available = SingletonMB<FyberManager>.instance.available;
		// If the provider reports nothing available, it is reset before the watch request.
		if (!available)
		{
			SingletonMB<FyberManager>.instance.Reset();
		}
		SingletonMB<FyberManager>.instance.WatchAd(OnComplete_WatchAd);
	}

	private void RequestPurchaseByFree()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		DRequestParam dRequestParam = new DRequestParam();
		dRequestParam.Add("pcode", realData.id);
		RequestUtil.Api("BUY_EVENT", dRequestParam.ToForm(), OnSuccess_RequestPurchaseFree, OnError_RequestPurchase);
	}

	private void OnClick_Buy()
	{
		// For example, a Package row, index 1, runs OnClickBuy_Package.
		productBuyer[(int)realData.productType]();
	}

	private void OnClickBuy_RandomBox()
	{
		// Random boxes priced in bube go straight to the BUY_EVENT request, and ad rows play an ad
		// first. Other money types do nothing.
		if (realData.moneyType == TYPE_MONEY.bube)
		{
			RequestPurchaseByFree();
		}
		else if (realData.moneyType == TYPE_MONEY.ad)
		{
			WatchAd();
		}
	}

	private void OnComplete_WatchAd(TYPE_AD_RESULT _result)
	{
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		// Only a successful view is reported with WATCH_AD. Results other than success and error
		// just close the block screen.
		if (_result == TYPE_AD_RESULT.success)
		{
			PopupControl.ToggleMiniLoadingPopup(true);
			DRequestParam dRequestParam = new DRequestParam();
			dRequestParam.Add("scene", 4);
			dRequestParam.Add("pcode", realData.id);
			RequestUtil.Api("WATCH_AD", dRequestParam.ToForm(), OnSuccess_RequestPurchaseWatch, OnError_RequestPurchase);
		}
		else if (_result == TYPE_AD_RESULT.error)
		{
			// An ad error shows the error popup, and no server request is made.
			PopupControl.OpenPopup(TYPE_POPUP.adError, base.gameObject, _basePanel.historyWithMe);
		}
	}

	private void OnSuccess_RequestPurchaseFree(Dictionary<string, object> _json)
	{
		AnalyticService.TrackBuyComplete("EVENT_" + realData.id, 1, string.Empty);
		OnSuccess_RequestPurchase(_json);
	}

	private void OnSuccess_RequestPurchaseWatch(Dictionary<string, object> _json)
	{
		AnalyticService.TrackWatchComplete("EVENT_" + realData.id, string.Empty);
		OnSuccess_RequestPurchase(_json);
	}

	private void OnSuccess_RequestPurchase(Dictionary<string, object> _json)
	{
		PanelRandomBoxPurchaseResult panelRandomBoxPurchaseResult = PopupControl.OpenPopup(TYPE_POPUP.randomBoxPurchaseResult, base.gameObject, _basePanel.historyWithMe) as PanelRandomBoxPurchaseResult;
		// Shows only the first reward, so a success assumes a non-empty rewardList.
		panelRandomBoxPurchaseResult.Init(realData.rewardList[0]);
		PopupControl.ToggleMiniLoadingPopup(false);
		// Both success paths end here and notify listeners through SuccessEventShopPurchase once
		// the loading popup is hidden.
		G.DispatchEvent(EventCreator.SuccessEventShopPurchase());
	}

	private void OnError_RequestPurchase(TYPE_ERROR_MSG _type)
	{
		PopupControl.OpenPopup(TYPE_POPUP.purchaseError, base.gameObject, _basePanel.historyWithMe);
		PopupControl.ToggleMiniLoadingPopup(false);
	}

	private void OnClickBuy_Package()
	{
		List<DReward> overlapProductInfo = GetOverlapProductInfo();
		if (0 < overlapProductInfo.Count)
		{
			// Passed as _canBuy and true when some reward is still unowned. For example, 3 rewards
			// with 1 owned give true, and all 3 owned give false.
			bool flag = overlapProductInfo.Count < realData.rewardList.Count;
			// Only the first owned reward after sorting is shown in the warning.
			OpenPanel_OverlapPurchaseConfirm(overlapProductInfo[0], flag);
		}
		else
		{
			OpenPanel_PackagePurchaseConfirm();
		}
	}

	private void OnEnd_RemainTime()
	{
		G.DispatchEvent(EventCreator.EventShopItemEnabled());
	}
}
