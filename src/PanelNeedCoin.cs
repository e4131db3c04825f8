using UnityEngine;
using System.Collections.Generic;
using System;



/// <summary>
/// 코인 부족 메시지
/// </summary>
public class PanelNeedCoin : BasePanel {
	// _Field:	필드
	// 버튼: 구매
	[SerializeField]	private UIButton btnBuy;

	// 버튼: 상점 열기
	[SerializeField]	private UIButton btnShop;

	// 버튼: UI 닫기
	[SerializeField]	private UIButton btnClose;

	// 필요한 코인 수
	[SerializeField]	private UILabel lblCoinToBuy;

	// 코인 가격 레이블
	[SerializeField]	private UILabel lbCubePrice;

	// Variables:	상황별 필요한 데이터
	private int needCoin;
	private int needCube;

	// Callback:	기능별 콜백
	/// <summary>
	/// 구매 하였을 때
	/// </summary>
	public Action onPurchase = delegate{};

	/// <summary>
	/// 큐브로 구매 하였을 때
	/// </summary>
	public Action onPurchaseByCube = delegate{};

	/// <summary>
	/// 큐브를 코인으로 환전 하였을 때
	/// </summary>
	public Action onPurchaseNeededCube = delegate{};

	// 큐브 구매 후 메시지창 대기 체크
	private bool purchaseCubeForCoin;

	// 큐브상점이 열려져 있는가?
	private bool openShopCube;

	// 코인상점이 열려져 있는가?
	private bool openShopCoin;

	// Init:	초기화 :: constructor --------------------------------
	public override void Close() {
		DestroyWithTween();
	}

	public override void Show() {
		base.Show();

		if(false == openShopCoin &&
		   false == openShopCube &&
		   true == purchaseCubeForCoin
		) {
			purchaseCubeForCoin = false;

			if(needCube <= G.MONEY.cube) {
				onPurchaseNeededCube();
			}
		}
	}


	// _Init:	#!내부호출 :: 초기화 --------------------------------
	public void Init( int _price ) {
		StartTweenDelay( () => {
			// 필요한 코인
			needCoin = ( _price - G.MONEY.coin );

			// 필요한 큐브
			needCube = Mathf.CeilToInt( (float)needCoin / (float)G.PRICE.cube.price );

			// 큐브 가격.
			lbCubePrice.text = needCube.ToString("N0");

			// 부족한 코인 수량
			int need = needCube * G.PRICE.cube.price;
			lblCoinToBuy.text = need.ToString("N0");

			// 힌트 밤짝 출력 설정
			LabelStyleBuyable labelStyle = lbCubePrice.gameObject.AddComponent<LabelStyleBuyable>();
				labelStyle.Init(lbCubePrice);
				labelStyle.SetData(TYPE_MONEY.cube, needCube);
		});
	}

	// Action:	An event-triggered method for BtnBuy
	public void ClickBtn_Buy() {
		OnClickBuy();
	}

	/// <summary>
	/// 팝업 초기화
	/// </summary>
	protected override void InitPanel() {
		autoStartTween = false;

		// 필드 체크
		CheckField();

		// 버튼
		EventDelegate.Set(btnBuy.onClick, OnClickBuy);
		EventDelegate.Set(btnShop.onClick, OnClickShop);
		EventDelegate.Set(btnClose.onClick, OnClickClose);

		// 이벤트 리스너 설정
		G.ED.AddEventListener<EUIEvent>(CubieEventType.OPEN_SHOP_CUBE, OnOpenShopCube);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLOSE_SHOP_CUBE, OnCloseShopCube);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.OPEN_SHOP_COIN, OnOpenShopCoin);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLOSE_SHOP_COIN, OnCloseShopCoin);

		base.InitPanel();
	}

	// 파기
	private void OnDestroy() {
		if(null != G.ED) {
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.OPEN_SHOP_CUBE, OnOpenShopCube);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLOSE_SHOP_CUBE, OnCloseShopCube);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.OPEN_SHOP_COIN, OnOpenShopCoin);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLOSE_SHOP_COIN, OnCloseShopCoin);
		}
	}

	// _Debug:	유효 체크
	/// <summary>
	/// 유효 체크
	/// </summary>
	private void CheckField() {
		// 버튼
		if(null == btnBuy) {Debug.LogError("btnBuy is null");}
		if(null == btnShop) {Debug.LogError("btnShop is null");}
		if(null == btnClose) {Debug.LogError("btnClose is null");}

		// 레이블
		if(null == lblCoinToBuy) {Debug.LogError("lbLackingCoinNum is null");}
		if(null == lbCubePrice) {Debug.LogError("lbCubePrice is null");}
	}

	// _Action:	Action function
	/// <summary>
	/// 상점 버튼 눌렀을 때
	/// </summary>
	private void OnClickShop() {
		// 코인 상점 UI 생성
		PanelShopCoin panel = PopupControl.OpenPopup( TYPE_POPUP.coinShop, owner, history ) as PanelShopCoin;
		panel.onPurchase = this.onPurchase;
	}

	/// <summary>
	/// 구입 버튼 눌렀을 때
	/// </summary>
	private void OnClickBuy() {
		// 큐브 부족 메시지 열기
		if(G.MONEY.cube < needCube ) {
			PanelNeedCube panel = PopupControl.OpenPopup( TYPE_POPUP.needCube, owner, historyWithMe ) as PanelNeedCube;
			panel.onPurchase = delegate {
				purchaseCubeForCoin = true;
			};
		} else {
			RequestBuyCoinByCube();
		}
	}

	/// <summary>
	/// Requests to buy coin by cube
	/// </summary>
	private void RequestBuyCoinByCube() {
		// 로딩 중 팝업 표시
		PopupControl.ToggleMiniLoadingPopup(true);

		// 퍼스트파티 지표: 아이템 구매 시도
		AnalyticService.TrackBuy("COIN_CUSTOM", needCoin, string.Empty);

		// 전송 할 파라미터 설정
		DRequestParam reqData = new DRequestParam();
			reqData.Add("amount", needCoin);

		// 요청
		RequestUtil.Api("BUY_COIN_AMOUNT", reqData.ToForm(),
			OnSuccess_RequestBuyCoinByCube, OnError_RequestBuyCoinByCube
		);
	}

	/// <summary>
	/// Raises the error request buy coin by cube event.
	/// </summary>
	/// <param name="_type">Type.</param>
	private void OnError_RequestBuyCoinByCube( TYPE_ERROR_MSG _type ) {
		// 로딩 중 팝업 제거
		PopupControl.ToggleMiniLoadingPopup(false);

		// 구입 UI 닫기
		OnClickClose();
	}

	/// <summary>
	/// Raises the success request buy coin by cube event.
	/// </summary>
	/// <param name="_json">Json.</param>
	private void OnSuccess_RequestBuyCoinByCube( Dictionary<string, object> _json ) {
		// 로딩 중 팝업 제거
		PopupControl.ToggleMiniLoadingPopup(false);

		// 퍼스트파티 지표: 구매 완료
		AnalyticService.TrackBuyComplete("COIN_CUSTOM", needCoin, string.Empty);

		// 구매자 핸들러 호출
		onPurchaseByCube();

		// 구입 UI 닫기
		OnClickClose();
	}

	/// <summary>
	/// 닫기 버튼을 눌렀을 때
	/// </summary>
	public void OnClickClose() {
		Close();
	}

	/// <summary>
	/// 큐브상점이 열려졌을 때
	/// </summary>
	/// <param name="_e">Event Object.</param>
	private void OnOpenShopCube(EUIEvent _e) {
		openShopCube = true;
	}

	/// <summary>
	/// 큐브상점이 닫겨졌을 때
	/// </summary>
	/// <param name="_e">Event Object.</param>
	private void OnCloseShopCube(EUIEvent _e) {
		openShopCube = false;
	}

	/// <summary>
	/// 코인상점이 열려졌을 때
	/// </summary>
	/// <param name="_e">Event Object.</param>
	private void OnOpenShopCoin(EUIEvent _e) {
		openShopCoin = true;
	}

	/// <summary>
	/// 코인상점이 닫겨졌을 때
	/// </summary>
	/// <param name="_e">Event Object.</param>
	private void OnCloseShopCoin(EUIEvent _e) {
		openShopCoin = false;
	}
}
