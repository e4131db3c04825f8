/*
 * Booster slot in the game-ready shop that shows the price, the free-use count, the lock state and
 * the selection. Init copies the product and its free count into count, and Refresh redraws every
 * widget from info, count and isSelected. A locked slot is never redrawn. Clicks and the three
 * booster button events forward this slot to the owner's OnClick_Boost. count and isSelected are
 * public, so whoever holds the slot can change them before calling Refresh.
 */
using UnityEngine;

public class ItemShopBoost : MonoBehaviour
{
	public UISprite	sprCoinIcon;
	public UILabel	lblCoin;
	public UISprite	sprBgNormal;
	public UISprite	sprBgSelected;
	public UIWidget	sprCheck;
	public UIWidget widPriceCoin;
	public UIWidget widPriceFree;
	public UIWidget widPriceDone;
	public UIWidget widBoostLock;
	[SerializeField] private UIButton		btnInfo;
	[SerializeField] private UILabel		lblFreeCount;
	[SerializeField] private UILabel		lblFreeCountSelected;
	[SerializeField] private GameObject		freeRoot;
	[SerializeField] private GameObject		freeRootSelected;

	/// <summary>
	/// Set in the inspector; it selects the unlock check and which booster button event this slot
	/// answers.
	/// </summary>
	[SerializeField] private TYPE_BOOST type = TYPE_BOOST.None;
		
	[System.NonSerialized]
	public DProdItemBoost info;

	/// <summary>
	/// Free uses shown in the labels; it starts as info.count and may be changed from outside
	/// between Refresh calls.
	/// </summary>
	[System.NonSerialized]
	public int count;

	[System.NonSerialized]
	public bool isSelected;

	GameObject owner;
	private LabelStyleBuyable labelStyleBuyable;

	public void Init(GameObject _owner, DProdItemBoost _info)
	{
		this.owner = _owner;
		this.info = _info;
		isSelected = false;

		this.count = this.info.count;

		labelStyleBuyable.SetData(info.moneyType, info.price);
		Refresh();
	}

	public void Refresh()
	{
		// When the slot is locked, the price, background and free widgets keep whatever state they
		// had; the lock overlay itself is set only in Awake.
		if (IsLock())
			return;

		this.sprCoinIcon.spriteName = this.info.moneyType == TYPE_MONEY.coin ? "Icon_Coin" : "Icon_Gem";
		this.lblCoin.text = this.info.price.ToString("N0");


		// 먼저 info.count, count 값이 같은 경우를 체크한다.
		int n = this.info.count;
		// n always ends up equal to count.
		if(this.count != this.info.count) n = this.count;


		bool widget_state;
		// Worked cases: info.count 3 with count 0 shows the coin price, info.count 1 with count 0
		// hides it, and any count above 0 hides it.
		if (this.count == 0 && this.info.count == 1) {
			widget_state = false;
		} else {
			widget_state = n == 0;
		}
		NGUITools.SetActive( widPriceCoin.gameObject,  widget_state);

		if (isSelected)
		{
			NGUITools.SetActive(sprBgNormal.gameObject, false);
			NGUITools.SetActive(sprBgSelected.gameObject, true);
			NGUITools.SetActive(sprCheck.gameObject, true);
			// Selection overrides the coin price visibility decided above.
			NGUITools.SetActive(widPriceCoin.gameObject, false);
			NGUITools.SetActive(widPriceDone.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(sprBgNormal.gameObject, true);
			NGUITools.SetActive(sprBgSelected.gameObject, false);
			NGUITools.SetActive(sprCheck.gameObject, false);
			NGUITools.SetActive(widPriceDone.gameObject, false);
		}

		RefreshFree();
	}

	void OnClickBuy()
	{
	}

	void OnClickSelect()
	{
		owner.SendMessage("OnClick_Boost", this, SendMessageOptions.DontRequireReceiver);
	}


	private void Awake()
	{
		labelStyleBuyable = gameObject.AddComponent<LabelStyleBuyable> ();
		labelStyleBuyable.Init(lblCoin);
		// The lock overlay and info button are set once here from the serialized type, not on each
		// Refresh.
		NGUITools.SetActive(widBoostLock.gameObject, IsLock());
		NGUITools.SetActive(btnInfo.gameObject, !IsLock());

		EventDelegate.Set(btnInfo.onClick, OnClick_Info);

		// 선택되면 이벤트 받도록(아이템 3개가 되도록)

		G.ED.AddEventListener<EUIEvent>( CubieEventType.CLICK_GAME_READY_BTN_BOOSTER_1, OnClickGameReadyBtnBooster_1);
		G.ED.AddEventListener<EUIEvent>( CubieEventType.CLICK_GAME_READY_BTN_BOOSTER_2, OnClickGameReadyBtnBooster_2);
		G.ED.AddEventListener<EUIEvent>( CubieEventType.CLICK_GAME_READY_BTN_BOOSTER_3, OnClickGameReadyBtnBooster_3);

	}

	
	private void OnDestroy()
	{
		if ( G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent> (CubieEventType.CLICK_GAME_READY_BTN_BOOSTER_1, OnClickGameReadyBtnBooster_1);
			G.ED.RemoveEventListener<EUIEvent> (CubieEventType.CLICK_GAME_READY_BTN_BOOSTER_2, OnClickGameReadyBtnBooster_2);
			G.ED.RemoveEventListener<EUIEvent> (CubieEventType.CLICK_GAME_READY_BTN_BOOSTER_3, OnClickGameReadyBtnBooster_3);
		}
	}

	bool IsLock ()
	{
		return TG.BoostUnlock (type) == false;
	}

	void RefreshFree()
	{
		// Free widgets appear only for products that start with free uses, and count may then show
		// 0.
		if (info.count <= 0)
		{
			widPriceFree.gameObject.SetActive (false);
			
			return;
		}

		widPriceFree.gameObject.SetActive (true);

		freeRootSelected.SetActive (false);
		freeRoot.SetActive (false);

		if (isSelected)
		{
			freeRootSelected.SetActive (true);
			lblFreeCountSelected.text = count.ToString ();
		}
		else
		{
			freeRoot.SetActive (true);
			lblFreeCount.text = count.ToString ();
		}
	}

	void OnClick_Info ()
	{
		PanelItemInfo panel = PopupControl.OpenPopup(TYPE_POPUP.ItemInfo) as PanelItemInfo;
		panel.Init (info.type);
	}


	private void OnClickGameReadyBtnBooster_1 (EUIEvent _e)
	{
		// Reacts only if this slot's product has free uses and its type matches the booster
		// button; it then acts like a tap on the slot.
		if (IsNoFree() || type != TYPE_BOOST.Booster1) return;

		OnClickSelect ();
	}

	private void OnClickGameReadyBtnBooster_2 (EUIEvent _e)
	{
		if (IsNoFree() || type != TYPE_BOOST.Booster2) return;

		OnClickSelect ();
	}

	private void OnClickGameReadyBtnBooster_3 (EUIEvent _e)
	{
		if (IsNoFree() || type != TYPE_BOOST.Booster3) return;

		OnClickSelect ();
	}

	private bool IsNoFree()
	{
		return info.count <= 0;
	}
}
