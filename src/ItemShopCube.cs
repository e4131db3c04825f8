/*
 * Shows one cube offer row that is either bought with money or earned by watching an ad. Init
 * stores the offer and refreshes the block overlay, price, buttons, icon, remaining ad count and
 * cooldown timer. One lock test drives each of these: an ad offer is locked when no cube4H tickets
 * are left or the Fyber request failed. An ad click plays the ad, reports the watch to the server
 * and, on success, refreshes the lock-dependent parts again. When the cooldown ends, only a UI
 * event is dispatched.
 */
using System;
using UnityEngine;
using Dic_str_obj = System.Collections.Generic.Dictionary<string, object>;

public class ItemShopCube : MonoBehaviour
{
	[SerializeField]
	private UIButton			btnAd;

	[SerializeField]
	private GameObject			btnAdIcon;

	[SerializeField]
	private GameObject			block;

	[SerializeField]
	private RemainTimer			remainTimer;

	/// <summary>
	/// 광고보기버튼 미션 가능 수 라벨.
	/// </summary>
	[SerializeField]
	private UILabel			lblAdCount;

	/// <summary>
	/// 광고보기버튼 미션 가능 수 포함 컨테이너 게임오브젝트.
	/// </summary>
	[SerializeField]
	private GameObject			adCountRoot;


	/// <summary>
	/// 보기버튼.
	/// </summary>
	/// <remarks>
	/// 보석을 직접 구매할 경우 사용하는 버튼.
	/// </remarks>
	public UIButton btnBuy;

	public UILabel lblName;
	public UILabel lblDesc;
	public UILabel lblCount;
	public UILabel lblPrice;

	/// <summary>
	/// 아이콘.
	/// </summary>
	/// <remarks>
	/// 내용상 큐브 0으로 시작하며 광고는 6이며 4번 인덱스는 빈 스프라이트 입니다. 
	/// </remarks>
	public UIWidget[] sprIcon;

	public UIWidget widSale;
	public UIWidget widPupular;
	public UIWidget widBest;
	
	



	[NonSerialized]
	public DProdCube info;
	
	GameObject		owner;





	/// <summary>
	/// 큐브아이템 초기화.
	/// </summary>
	/// <param name="_owner">상위 ItemShopCube 게임오브젝트</param>
	/// <param name="_info">아이템정보</param>
	public void Init(GameObject _owner, DProdCube _info)
	{
		owner = _owner;

		info = _info;

		SetLock();

		lblName.text = info.name;
		lblDesc.text = info.desc;
		lblCount.text = info.amount.ToString("N0");
		lblPrice.text = info.formattedPrice;

		NGUITools.SetActive(widPupular.gameObject, info.icon == "4");
		NGUITools.SetActive(widBest.gameObject, info.icon == "6");
		NGUITools.SetActive(widSale.gameObject, info.desc != string.Empty);

		SetPrice();
		SetPurchaseButton();
		SetIcon();
		SetRemainAdAmount();
		SetNextAdRemainTime();
	}





	public void OnClick_Buy()
	{
		owner.SendMessage("OnClick_Buy", info, SendMessageOptions.DontRequireReceiver);
	}





	/// <summary>
	/// Only ad offers can be locked, and only when the cube4H ticket count is zero; money offers
	/// always return false.
	/// </summary>
	bool IsLock()
	{
		if (info.moneyType == TYPE_MONEY.ad) {
			if (0 == G.AD_TICKET.GetCount(TYPE_REWARD.cube4H)) {
				return true;
			}
		}

		return false;
	}

	void SetLock()
	{
		bool	block	= IsLock();

		// IsLock does not count a failed ad request, so each caller adds that case itself.
		if (info.moneyType == TYPE_MONEY.ad && SingletonMB<FyberManager>.instance.requestFail) {
			block	= true;
		}

		if (block) {
			this.block.SetActive(true);
		} else {
			this.block.SetActive(false);
		}
	}

	void SetPrice()
	{
		if (info.moneyType == TYPE_MONEY.ad) {
			lblPrice.gameObject.SetActive(false);

		} else {
			lblPrice.gameObject.SetActive(true);
			lblPrice.text = info.formattedPrice;
		}
	}

	void SetPurchaseButton()
	{
		// All three are hidden first, so a blocked offer ends with no purchase button at all.
		btnAd.gameObject.SetActive(false);
		btnBuy.gameObject.SetActive(false);
		btnAdIcon.SetActive(false);

		bool	block	= IsLock();

		if (info.moneyType == TYPE_MONEY.ad && SingletonMB<FyberManager>.instance.requestFail) {
			block	= true;
		}

		if (block) {
			return;
		}

		if (info.moneyType == TYPE_MONEY.ad) {
			btnAdIcon.SetActive(true);
			btnAd.gameObject.SetActive(true);
			// EventDelegate.Set replaces the list rather than adding to it, so the refresh after a
			// purchase does not stack OnClick_Ad handlers.
			EventDelegate.Set(btnAd.onClick, OnClick_Ad);
		
		} else {
			btnBuy.gameObject.SetActive(true);
		}
	}

	void SetIcon()
	{
		// Ad offers always use sprIcon[0]. Other offers use the parsed icon string as a direct
		// 0-based index, so "6" turns on sprIcon[6].
		int		icon	= 0;

		if (info.moneyType != TYPE_MONEY.ad) {
			icon		= int.Parse(info.icon);
		}

		NGUITools.SetActive(sprIcon[icon].gameObject, true);
	}

	void SetRemainAdAmount()
	{
		// The count is hidden first so that a blocked offer shows none. When it is shown, it is
		// the number of cube4H tickets left.
		adCountRoot.SetActive(false);
		bool	block	= IsLock();

		if (info.moneyType == TYPE_MONEY.ad && SingletonMB<FyberManager>.instance.requestFail) {
			block	= true;
		}

		if (block) {
			return;
		}

		adCountRoot.SetActive(true);

		lblAdCount.text	= G.AD_TICKET.GetCount(TYPE_REWARD.cube4H).ToString();
	}

	void SetNextAdRemainTime()
	{
		// The timer is stopped and hidden first. It is shown again only for an ad offer whose
		// request did not fail and which is locked, and it counts down the cube4H remaining time.
		remainTimer.gameObject.SetActive(false);
		remainTimer.Stop();
		if (info.moneyType != TYPE_MONEY.ad) {
			return;
		}

		if (SingletonMB<FyberManager>.instance.requestFail) {
			return;
		}

		if (!IsLock()) {
			return;
		}

		remainTimer.gameObject.SetActive(true);
		remainTimer.Init(OnEnd_RemainTime);
		remainTimer.Set(G.AD_TICKET.GetRemainTime(TYPE_REWARD.cube4H));
	}




	void OnClick_Ad()
	{
		// The block screen opened here is closed by OnComplete_WatchAd on every result.
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

		AnalyticService.TrackWatch("cube", string.Empty);

		bool available = SingletonMB<FyberManager>.instance.available;
		// If Fyber reports no ad available, it is reset before WatchAd is tried anyway.
		if (!available) {
			SingletonMB<FyberManager>.instance.Reset();
		}

		SingletonMB<FyberManager>.instance.WatchAd(OnComplete_WatchAd);
	}

	void OnComplete_WatchAd(TYPE_AD_RESULT _result)
	{
		// Only a successful watch is reported to the server, as WATCH_AD with scene 7 and the
		// offer id. The mini loading popup opened here is closed by whichever of the success or
		// error handlers runs.
		if (_result == TYPE_AD_RESULT.success) {
			PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

			PopupControl.ToggleMiniLoadingPopup(true);

			DRequestParam param = new DRequestParam();
			param.Add("scene", 7);

			param.Add("pcode", info.id);

			RequestUtil.Api("WATCH_AD", param.ToForm(), OnSuccess_RequestPurchaseWatch, OnError_RequestPurchase);
		} else {
			// An error result shows the ad error popup. Any other failure only closes the block
			// screen.
			if (_result == TYPE_AD_RESULT.error) {
				// not avaibale 인 경우 skip
				PopupControl.OpenPopup(TYPE_POPUP.adError);
			}

			PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		}
	}

	void OnError_RequestPurchase(TYPE_ERROR_MSG _type)
	{
		PopupControl.OpenPopup(TYPE_POPUP.purchaseError);

		PopupControl.ToggleMiniLoadingPopup(false);
	}

	void OnSuccess_RequestPurchaseWatch(Dic_str_obj _json)
	{
		AnalyticService.TrackWatchComplete("cube", string.Empty);

		OnSuccess_RequestPurchase(_json);
	}

	void OnSuccess_RequestPurchase(Dic_str_obj _json)
	{
		PopupControl.OpenPopup(TYPE_POPUP.buyComplete);

		// Re-runs every step that depends on the ticket count. Name, labels, price and icon are
		// left as Init set them.
		SetLock();
		SetPurchaseButton();
		SetRemainAdAmount();
		SetNextAdRemainTime();

		PopupControl.ToggleMiniLoadingPopup(false);
	}




	void OnEnd_RemainTime()
	{
		// The row is not refreshed here; only the CubeShopAdItemEnabled event goes out.
		G.DispatchEvent<EUIEvent>(EventCreator.CubeShopAdItemEnabled());
	}

}
