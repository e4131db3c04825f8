using System.Collections.Generic;
using UnityEngine;

public class PopupControl
{
	private static PopupDepthControl depthControl;

	private static readonly string BLACK_SCREEN_PATH = "Scene/Panels/Common/Panel00_BlackScreen";
	private static Dictionary<TYPE_BLOCK_SCREEN, GameObject> blockScreens = new Dictionary<TYPE_BLOCK_SCREEN, GameObject>();
	private static GameObject blockScreenRes = null;
	private static GameObject blockScreenBlackPrefab = null;

	// error popup
	private static List<CommonErrorPanel> errorPanels = new List<CommonErrorPanel>();
	
	private static CommonLoadingPanel sceneloading = null;
	private static GameObject miniLoading = null;
	private static List<TweenAlpha> miniLoadingTweens = null;
	private static Task miniLoadingCancelTask = null;
	private static GameObject storeLoading = null;
	private static GameObject adLoading = null;
	
	private static CommonNotificationGame lastGameNotification = null;
	
	// popup control
	static PopupControl()
	{
		depthControl = new PopupDepthControl();
	}
	
	public static BasePanel GetTopPopup()
	{
		return depthControl.GetTopPopup();
	}
	
	public static void Clear()
	{
		depthControl.Clear();
		ClearMiniLoadingCancelTask();
	}
	
	public static GameObject FindRootUI()
	{
		GameObject _root = GameObject.Find("UI Root");
		if(_root != null)
			return _root;
			
		// for gameui
		_root = GameObject.Find("_GamePlayUI");
		return _root;
	}

	public static BasePanel OpenPopup_Shop(TYPE_POPUP _type)
	{
		List<TYPE_POPUP> shopList = new List<TYPE_POPUP>() {
			TYPE_POPUP.coinShop,
			TYPE_POPUP.cubeShop,
			TYPE_POPUP.eventShop,
		};

		for (int i = 0; i < shopList.Count; i++)
		{
			BasePanel closePanel = depthControl.FindPopup(shopList[i]);

			if (null != closePanel)
			{
				closePanel.Close();
			}
		}

		return OpenPopup(_type, FindRootUI(), null, null);
	}
	
	public static BasePanel OpenPopup(TYPE_POPUP _type)
	{
		return OpenPopup(_type, FindRootUI(), null, null);
	}
	
	public static BasePanel OpenPopup(TYPE_POPUP _type, GameObject _owner)
	{
		return OpenPopup(_type, FindRootUI(), _owner);
	}

	public static BasePanel OpenPopup(TYPE_POPUP _type, GameObject _owner, List<BasePanel> _history)
	{
		return OpenPopup(_type, FindRootUI(), _owner, _history);
	}
	
	public static BasePanel OpenPopup(TYPE_POPUP _type, GameObject _uiRoot, GameObject _owner)
	{
		return OpenPopup(_type, _uiRoot, _owner, null);
	}
	
	public static BasePanel OpenPopup(TYPE_POPUP _type, GameObject _uiRoot, GameObject _owner, List<BasePanel> _history)
	{
		// 이미 떠있는 팝업이면 파괴
		BasePanel exist = depthControl.FindPopup(_type);
		if(null != exist && _type != TYPE_POPUP.normalConfirm)
		{
			exist.DestroyWithoutTween();
		}
		
		// path
		string path = string.Empty;
		switch(_type)
		{
		// title
		case TYPE_POPUP.agreement:					path = "Scene/Panels/Title/Panel03_Agreement";				break;
		case TYPE_POPUP.agreementPush:				path = "Scene/Panels/Title/PanelAgreementPush";				break;
		case TYPE_POPUP.agreementOk:				path = "Scene/Panels/Title/PanelAgreementOk";				break;
		case TYPE_POPUP.login:						path = "Scene/Panels/Title/Panel04_Login_AOS";				break;
		case TYPE_POPUP.selectAccount:				path = "Scene/Panels/Title/Panel04_SelectAccount";			break;
		case TYPE_POPUP.unregist:					path = "Scene/Panels/Lobby/PanelUnregist";					break;
		case TYPE_POPUP.unregistDone:				path = "Scene/Panels/Lobby/PanelUnregistDone";				break;
		case TYPE_POPUP.loginBan:					path = "Scene/Panels/Title/PanelLoginBan";					break;
		case TYPE_POPUP.loginBanCancelDone:			path = "Scene/Panels/Title/PanelLoginBanCancelDone";		break;
		case TYPE_POPUP.loginUnregist:				path = "Scene/Panels/Title/PanelLoginUnregist";				break;
		case TYPE_POPUP.loginUnregistCancelDone:	path = "Scene/Panels/Title/PanelLoginUnregistCancelDone";	break;
		case TYPE_POPUP.loginSanctionP:				path = "Scene/Panels/Title/PanelLoginSanctionP";			break;
		case TYPE_POPUP.loginSanctionE:				path = "Scene/Panels/Title/PanelLoginSanctionE";			break;
		case TYPE_POPUP.loginSleep:					path = "Scene/Panels/Title/PanelLoginSleep";				break;
		case TYPE_POPUP.loginSleepCancelDone:		path = "Scene/Panels/Title/PanelLoginSleepCancelDone";		break;
		case TYPE_POPUP.update:						path = "Scene/Panels/Title/Panel01_Loading";				break;
		case TYPE_POPUP.exitApp:					path = "Scene/Panels/Title/Panel05B_PopExitApp";			break;
		
		// common resource
		case TYPE_POPUP.needCoin:					path = "Scene/Panels/Common/PanelNeedCoin";					break;
		case TYPE_POPUP.needCube:					path = "Scene/Panels/Common/PanelNeedCubic";				break;
		case TYPE_POPUP.needBlackCube:				path = "Scene/Panels/Common/PanelNeedBlackGem";				break;
		case TYPE_POPUP.buyConfirm:					path = "Scene/Panels/Common/Panel12A_BuyConfirm";			break;
		case TYPE_POPUP.buyComplete:				path = "Scene/Panels/Common/Panel12B_BuyComplete";			break;
		case TYPE_POPUP.buyCompleteEventShop:		path = "Scene/Panels/Common/PanelBuyCompleteEventShop";		break;
		case TYPE_POPUP.webview:					path = "Scene/Panels/Common/PanelWebView";					break;
		
		// lobby
		case TYPE_POPUP.notice:						path = "Scene/Panels/Lobby/PanelNotice";					break;
		case TYPE_POPUP.rewardSpin:					path = "Scene/Panels/Lobby/PanelRewardSpin";				break;
		case TYPE_POPUP.spinRewardConfirm:			path = "Scene/Panels/Lobby/PanelSpinRewardConfirm";			break;
		case TYPE_POPUP.setting:					path = "Scene/Panels/Lobby/PanelSetting";					break;
		case TYPE_POPUP.LanguageSelection:			path = "Scene/Panels/Lobby/PanelLanguageSelection";			break;
		case TYPE_POPUP.credit:						path = "Scene/Panels/Lobby/PanelCredits";					break;
		case TYPE_POPUP.adRewardConfirm:			path = "Scene/Panels/Common/PanelAdRewardConfirm";			break;
		case TYPE_POPUP.nickname:					path = "Scene/Panels/Lobby/PanelNickname";					break;
		case TYPE_POPUP.coupon:						path = "Scene/Panels/Lobby/PanelCoupon";					break;
		
		// point
		case TYPE_POPUP.invitationConfirm:			path = "Scene/Panels/Lobby/PanelInvitationConfirm";			break;
		case TYPE_POPUP.keyAsk:						path = "Scene/Panels/Lobby/PanelKeyAsk";					break;
		case TYPE_POPUP.events:						path = "Scene/Panels/Lobby/PanelEvents";					break;
		case TYPE_POPUP.eventsRewardConfirm:		path = "Scene/Panels/Lobby/PanelEventsRewardConfirm";		break;
		case TYPE_POPUP.promotion:					path = "Scene/Panels/Lobby/PanelPromotion";					break;
		case TYPE_POPUP.promotionReward:			path = "Scene/Panels/Lobby/PanelPromoReward";				break;
		case TYPE_POPUP.friends:					path = "Scene/Panels/Lobby/PanelFriendList";				break;
		case TYPE_POPUP.friendInfo:					path = "Scene/Panels/Lobby/PanelFriendInfo";				break;
		case TYPE_POPUP.achievement:				path = "Scene/Panels/Lobby/PanelAchievement";				break;
		case TYPE_POPUP.achievementReward:			path = "Scene/Panels/Lobby/PanelAchievementReward";			break;
		case TYPE_POPUP.message:					path = "Scene/Panels/Lobby/PanelMessage";					break;
		case TYPE_POPUP.messageReward:				path = "Scene/Panels/Lobby/PanelMsgReward";					break;
		case TYPE_POPUP.keyRequestConfirm:			path = "Scene/Panels/Lobby/PanelKeyRequestConfirm";			break;
		case TYPE_POPUP.keySendConfirm:				path = "Scene/Panels/Lobby/PanelKeySendConfirm";			break;
		case TYPE_POPUP.keyPurchaseConfirm:			path = "Scene/Panels/Lobby/PanelKeyPurchaseConfirm";		break;
		
		// battery
		case TYPE_POPUP.batteryNormal:				path = "Scene/Panels/Lobby/PanelBatteryNormal";				break;
		case TYPE_POPUP.batteryCrazy:				path = "Scene/Panels/Lobby/PanelBatteryCrazy";				break;
		case TYPE_POPUP.batteryRace:				path = "Scene/Panels/Lobby/PanelBatteryRace";				break;
		
		// gatcha
		case TYPE_POPUP.gatcha:						path = "Scene/Panels/Lobby/PanelGatcha";					break;
		case TYPE_POPUP.gatchaOverlapResult:		path = "Scene/Panels/Lobby/PanelResultOverlapGatcha";		break;
		
		// cardpack
		case TYPE_POPUP.carCardpackResult:			path = "Scene/Panels/Shop/PanelResultCardpackCar";			break;
		case TYPE_POPUP.petCardpackResult:			path = "Scene/Panels/Shop/PanelResultCardpackPet";			break;
		
		// inven
		case TYPE_POPUP.invenCubie:					path = "Scene/Panels/Shop/PanelInvenCubie";					break;
		case TYPE_POPUP.invenPet:					path = "Scene/Panels/Shop/PanelInvenPet";					break;
		case TYPE_POPUP.invenReward:				path = "Scene/Panels/Shop/PanelInvenReward";				break;
		
		// shop
		case TYPE_POPUP.coinShop:					path = "Scene/Panels/Shop/PanelShopCoin";					break;
		case TYPE_POPUP.cubeShop:					path = "Scene/Panels/Shop/PanelShopCube";					break;
		case TYPE_POPUP.cubeShopAU:					path = "Scene/Panels/Shop/PanelShopCubeAU";					break;
		case TYPE_POPUP.eventShop:					path = "Scene/Panels/Shop/PanelEventShop";					break;
		case TYPE_POPUP.packagePurchaseConfirm:		path = "Scene/Panels/Shop/PanelPackagePurchaseConfirm";		break;
		case TYPE_POPUP.overlapPurchaseConfirm:		path = "Scene/Panels/Shop/PanelOverlapPurchaseConfirm";		break;
		case TYPE_POPUP.packagePurchaseResult:		path = "Scene/Panels/Shop/PanelPackagePurchaseResult";		break;
		case TYPE_POPUP.randomBoxPurchaseResult:	path = "Scene/Panels/Shop/PanelRandomBoxPurchaseResult";	break;
		case TYPE_POPUP.purchaseError:				path = "Scene/Panels/Common/PanelPurchaseError";			break;
		case TYPE_POPUP.adError:					path = "Scene/Panels/Common/PanelAdError";					break;
		
		
		// stage
		case TYPE_POPUP.stageWorld:					path = "Scene/Panels/Lobby/PanelStageWorld";				break;
		case TYPE_POPUP.crazyWorld:					path = "Scene/Panels/Lobby/PanelCrazyWorld";				break;
		case TYPE_POPUP.gameReadyStage:				path = "Scene/Panels/Lobby/PanelGameReadyStage";			break;
		case TYPE_POPUP.gameReadyCrazy:				path = "Scene/Panels/Lobby/PanelGameReadyCrazy";			break;
		case TYPE_POPUP.gameReadyRace5:				path = "Scene/Panels/Lobby/PanelGameReadyRace5";			break;
		case TYPE_POPUP.gameReadyRace5B:			path = "Scene/Panels/Lobby/PanelGameReadyRace5B";			break;
		case TYPE_POPUP.gameReadyRace2:				path = "Scene/Panels/Lobby/PanelGameReadyRace2";			break;
		case TYPE_POPUP.gameReadyRace2B:			path = "Scene/Panels/Lobby/PanelGameReadyRace2B";			break;
		case TYPE_POPUP.gameRaceRank:				path = "Scene/Panels/Lobby/PanelRaceRank";					break;
		case TYPE_POPUP.newLeagueOpen:				path = "Scene/Panels/Lobby/PanelOpenNewLeague";				break;
		case TYPE_POPUP.leagueRestart:				path = "Scene/Panels/Lobby/PanelLeagueRestartInfo";			break;
		case TYPE_POPUP.leagueReward:				path = "Scene/Panels/Lobby/PanelLeagueResultInfo";			break;
		case TYPE_POPUP.gameExitConfirm:			path = "Scene/Panels/Game/Panel15A_ModalExitGameConfirm";	break;
		case TYPE_POPUP.gameRollbackConfirm:		path = "Scene/Panels/Game/Panel16_BuyTimeCube";				break;
		
		case TYPE_POPUP.gameLoadingTutorial:		path = "Scene/Panels/Game/PanelGameLoadingTutorial";		break;
		case TYPE_POPUP.gameUiTutorial:				path = "Scene/Panels/Game/PanelGameUiTutorial";				break;
		
		case TYPE_POPUP.gameLoadingStage:			path = "Scene/Panels/Game/PanelGameLoadingStage";			break;
		case TYPE_POPUP.gameLoadingStage10:			path = "Scene/Panels/Game/PanelGameLoadingStage10";			break;
		case TYPE_POPUP.gamePauseStage:				path = "Scene/Panels/Game/PanelGamePauseStage";				break;
		case TYPE_POPUP.gameUiStage:				path = "Scene/Panels/Game/PanelGameUiStage";				break;
		case TYPE_POPUP.gameUiStage10:				path = "Scene/Panels/Game/PanelGameUiStage10";				break;
		case TYPE_POPUP.gameClearStage:				path = "Scene/Panels/Game/PanelGameClearStage";				break;
		case TYPE_POPUP.gameFailStage:				path = "Scene/Panels/Game/PanelGameFailStage";				break;
		case TYPE_POPUP.advClearReward:				path = "Scene/Panels/Lobby/PanelAdvClearReward";			break;
		case TYPE_POPUP.advChapterClearReward:		path = "Scene/Panels/Game/PanelAdvChapterClearReward";		break;
		
		case TYPE_POPUP.gameLoadingCrazy:			path = "Scene/Panels/Game/PanelGameLoadingCrazy";			break;
		case TYPE_POPUP.gamePauseCrazy:				path = "Scene/Panels/Game/PanelGamePauseCrazy";				break;
		case TYPE_POPUP.gameUiCrazy:				path = "Scene/Panels/Game/PanelGameUiCrazy";				break;
		case TYPE_POPUP.gameClearCrazy:				path = "Scene/Panels/Game/PanelGameClearCrazy";				break;
		case TYPE_POPUP.gameFailCrazy:				path = "Scene/Panels/Game/PanelGameFailCrazy";				break;
		
		case TYPE_POPUP.crazyRewardPreview:			path = "Scene/Panels/Lobby/PanelCrazyRewardPreview";		break;
		case TYPE_POPUP.crazyRewardView:			path = "Scene/Panels/Lobby/PanelCrazyRewardView";			break;
		case TYPE_POPUP.crazyOpen:					path = "Scene/Panels/Lobby/PanelCrazyOpen";					break;
		case TYPE_POPUP.crazyContinue:				path = "Scene/Panels/Lobby/PanelCrazyContinue";				break;
		
		case TYPE_POPUP.gameLoadingRace5:			path = "Scene/Panels/Game/PanelGameLoadingRace5";			break;
		case TYPE_POPUP.gameLoadingRace2:			path = "Scene/Panels/Game/PanelGameLoadingRace2";			break;
		case TYPE_POPUP.gamePauseRace:				path = "Scene/Panels/Game/PanelGamePauseRace";				break;
		case TYPE_POPUP.gameUiRace:					path = "Scene/Panels/Game/PanelGameUiRace";					break;
		case TYPE_POPUP.gameClearRace5:				path = "Scene/Panels/Game/PanelGameClearRace5";				break;
		case TYPE_POPUP.gameFailRace5:				path = "Scene/Panels/Game/PanelGameFailRace5";				break;
		case TYPE_POPUP.clearRewardRace5:			path = "Scene/Panels/Game/PanelRaceClearReward";			break;
		case TYPE_POPUP.gameClearRace2:				path = "Scene/Panels/Game/PanelGameClearRace2";				break;
		case TYPE_POPUP.gameFailRace2:				path = "Scene/Panels/Game/PanelGameFailRace2";				break;
		
		case TYPE_POPUP.gameLoadingRaceReplay:		path = "Scene/Panels/Game/PanelGameLoadingRaceReplay";		break;
		case TYPE_POPUP.gameUiRaceReplay:			path = "Scene/Panels/Game/PanelGameUiRaceReplay";			break;
		
		case TYPE_POPUP.gameClearShow:				path = "Scene/Panels/Game/PanelGameClearShow";				break;
		case TYPE_POPUP.gameShare:					path = "Scene/Panels/Game/PanelSnapShotView";				break;
		case TYPE_POPUP.gameRetry:					path = "Scene/Panels/Game/PanelGameRetry";					break;
		
		case TYPE_POPUP.normalConfirm:				path = "Scene/Panels/Common/PanelNormalConfirm";			break;
		case TYPE_POPUP.WarnGuestPay:				path = "Scene/Panels/Shop/PanelWarnGuestPay";				break;
		case TYPE_POPUP.ReviewInduction:			path = "Scene/Panels/Lobby/PanelReviewInduction";			break;
		case TYPE_POPUP.GameCenterInduction:		path = "Scene/Panels/Lobby/PanelGameCenterInduction";		break;
		
		case TYPE_POPUP.skillRewardItem:			path = "Scene/Panels/Lobby/PanelSkillRewardItem";			break;

		case TYPE_POPUP.ItemInfo:					path = "Scene/Panels/Common/PanelItemInfo";					break;

		case TYPE_POPUP.UpdateSoon:					path = "Scene/Panels/Game/PanelUpdateSoon";					break;

		case TYPE_POPUP.SendRace2Msg:				path = "Scene/Panels/Lobby/PanelSendRace2Msg";				break;
		case TYPE_POPUP.SocialLoginConfirm:			path = "Scene/Panels/Lobby/PanelSocialLoginConfirm";		break;
		}

		BasePanel panel = null;
		
		switch(_type)
		{
		case TYPE_POPUP.gameLoadingTutorial:
		case TYPE_POPUP.gameUiTutorial:
		case TYPE_POPUP.gameUiStage:
		case TYPE_POPUP.gameUiStage10:
		case TYPE_POPUP.gameClearStage:
		case TYPE_POPUP.gameFailStage:
		case TYPE_POPUP.gameUiCrazy:
		case TYPE_POPUP.gameClearCrazy:
		case TYPE_POPUP.gameFailCrazy:
		case TYPE_POPUP.gameLoadingRace5:
		case TYPE_POPUP.gameLoadingRace2:
		case TYPE_POPUP.gameUiRace:
		case TYPE_POPUP.gameClearRace5:
		case TYPE_POPUP.gameFailRace5:
		case TYPE_POPUP.gameClearRace2:
		case TYPE_POPUP.gameFailRace2:
		case TYPE_POPUP.gameLoadingRaceReplay:
		case TYPE_POPUP.gameUiRaceReplay:
		case TYPE_POPUP.gameClearShow:
		case TYPE_POPUP.coinShop:
		case TYPE_POPUP.cubeShop:
		case TYPE_POPUP.eventShop:
		case TYPE_POPUP.update:
		case TYPE_POPUP.rewardSpin:
		case TYPE_POPUP.stageWorld:
		case TYPE_POPUP.crazyWorld:
		case TYPE_POPUP.login:
		case TYPE_POPUP.gatcha:
			panel = CreatePopup(_type, path, false, _uiRoot, _owner, _history);
			break;
		default:
			panel = CreatePopup(_type, path, true, _uiRoot, _owner, _history);
			break;
		}
		
		return panel;
	}

	public static BasePanel CreatePopup(TYPE_POPUP _type, string _res, bool _useBack, GameObject _owner)
	{
		return CreatePopup(_type, _res, _useBack, FindRootUI(), _owner, null);
	}
	
	public static BasePanel CreatePopup(TYPE_POPUP _type, string _res, bool _useBack, GameObject _uiRoot, GameObject _owner, List<BasePanel> _history)
	{
		GameObject res = Resources.Load(_res) as GameObject;
		if(null == res)
			return null;
		
		GameObject go = NGUITools.AddChild(_uiRoot, res);
		
		BasePanel panel = go.GetComponent<BasePanel>();
		panel.owner = _owner;
		panel.history = null;
		panel.popupType = _type;
		panel.Initialize();

		if(_useBack)
		{
			GameObject back = Resources.Load("Scene/SprBackdropGray") as GameObject;
			GameObject backObj = NGUITools.AddChild(go, back);
			UIRect rect = backObj.GetComponent<UIRect>();
			rect.SetAnchor(go, -10, -10, 10, 10);
		}
		
		if(G.ED != null)
		{
			G.ED.DispatchEvent<EUIEvent>(EventCreator.OpenPopup(_type, panel.transform));
		}
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		return panel;
	}
	
	public static void AddPopup(BasePanel _popup)
	{
		depthControl.AddPopup(_popup);
	}
	
	public static bool Empty()
	{
		return depthControl.Empty();
	}
	
	public static bool IsBlockOpened()
	{
		if(blockScreens.Has(TYPE_BLOCK_SCREEN.normal) && null != blockScreens[TYPE_BLOCK_SCREEN.normal] && blockScreens[TYPE_BLOCK_SCREEN.normal].activeSelf) return true;
		if(blockScreens.Has(TYPE_BLOCK_SCREEN.panel) && null != blockScreens[TYPE_BLOCK_SCREEN.panel] && blockScreens[TYPE_BLOCK_SCREEN.panel].activeSelf) return true;
		if(blockScreens.Has(TYPE_BLOCK_SCREEN.udw) && null != blockScreens[TYPE_BLOCK_SCREEN.udw] && blockScreens[TYPE_BLOCK_SCREEN.udw].activeSelf) return true;
		if(blockScreens.Has(TYPE_BLOCK_SCREEN.game) && null != blockScreens[TYPE_BLOCK_SCREEN.game] && blockScreens[TYPE_BLOCK_SCREEN.game].activeSelf) return true;
		if(blockScreens.Has(TYPE_BLOCK_SCREEN.black) && null != blockScreens[TYPE_BLOCK_SCREEN.black] && blockScreens[TYPE_BLOCK_SCREEN.black].activeSelf) return true;
		return false;
	}
	
	public static void OpenBlockPopup(TYPE_BLOCK_SCREEN _type = TYPE_BLOCK_SCREEN.normal)
	{
		if(false == blockScreens.Has(_type) || null == blockScreens[_type])
		{
			if(_type == TYPE_BLOCK_SCREEN.black)
			{
				blockScreens[_type] = CreateBlockScreenBlack();
			}
			else
			{
				blockScreens[_type] = CreateBlockScreen(string.Format("blockScreen_{0}", _type));
			}
		}
		NGUITools.SetActive(blockScreens[_type], true);
	}

	public static void CloseBlockPopup(TYPE_BLOCK_SCREEN _type = TYPE_BLOCK_SCREEN.normal)
	{
		if(blockScreens.Has(_type) && null != blockScreens[_type] && blockScreens[_type].activeSelf)
		{
			NGUITools.SetActive(blockScreens[_type], false);
		}
	}
	
	private static GameObject CreateBlockScreen(string _name)
	{
		if(null == blockScreenRes)
		{
			blockScreenRes = Resources.Load("Scene/Panels/Common/Panel00_CommonBlockScreen") as GameObject;
		}
		
		return CreateBlockScreen(blockScreenRes, _name);
	}

	private static GameObject CreateBlockScreenBlack()
	{
		if (null == blockScreenBlackPrefab)
		{
			blockScreenBlackPrefab = Resources.Load(BLACK_SCREEN_PATH) as GameObject;
		}

		return CreateBlockScreen(blockScreenBlackPrefab, "blockScreen_Black");
	}
	
	private static GameObject CreateBlockScreen(GameObject _prefab, string _name)
	{
		GameObject go = NGUITools.AddChild(FindRootUI(), _prefab);
		go.name = _name;

		go.transform.localPosition = new Vector3(0.0f, 0.0f, -20000.0f);

		return go;
	}
	
	/// <summary>
	/// 에러 팝업을 생성한다.
	/// </summary>
	public static CommonErrorPanel OpenErrorPopup()
	{
		return OpenErrorPopup(FindRootUI());
	}
	
	public static CommonErrorPanel OpenErrorPopup(GameObject _uiRoot)
	{
		GameObject go = NGUITools.AddChild(_uiRoot, Resources.Load("Scene/Panels/Common/Panel00_CommonError") as GameObject);
		go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, -20000.0f);
		
		CommonErrorPanel panel = go.GetComponent<CommonErrorPanel>();
		errorPanels.Add(panel);
		
		return panel;
	}
	
	/// <summary>
	/// 해당 CommonErrorPanel을 닫는다.
	/// </summary>
	public static void CloseErrorPopup(CommonErrorPanel _panel, bool _destroyed = true)
	{
		if(!_destroyed)
			_panel.DestroyWithoutTween();
			
		errorPanels.Remove(_panel);
	}
	
	/// <summary>
	/// 열려있는 모든 CommonErrorPanel을 즉시 닫는다.
	/// </summary>
	public static void CloseErrorPopups()
	{
		// 초기 상태일 때는 리턴
		if(errorPanels.IsNullOrEmpty())
			return;
		
		// 리스트에서 지우고, 하이라키뷰에서 삭제
		for(int i = errorPanels.Count - 1; i > -1; i--)
		{
			if(null != errorPanels[i])
				errorPanels[i].DestroyWithoutTween();
			errorPanels[i] = null;
		}
		errorPanels.Clear();
	}

	public static bool HasRetryConfirmPopup()
	{
		if (errorPanels.IsNullOrEmpty())
		{
			return false;
		}

		foreach (CommonErrorPanel it in errorPanels)
		{
			if (null != it && it.isConfirmPopup)
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// 최근에 열린 CommonError의 스크립트를 얻는다.
	/// </summary>
	public static CommonErrorPanel GetTopErrorPopup()
	{
		// 초기 상태일 때는 리턴
		if(errorPanels.IsNullOrEmpty())
			return null;
		return errorPanels[errorPanels.Count - 1];
	}
	
	public static bool IsLoading()
	{
		return IsSceneLoadingOpened() || IsMiniLoadingOpened() || IsStoreLoadingOpened() || IsAdLoadingOpened();
	}

	#region Loading Popup

	public static CommonLoadingPanel OpenLoadingPopup()
	{
		return OpenLoadingPopup(UnityEngine.Object.FindObjectOfType<UIRoot>().gameObject);
	}
	
	public static CommonLoadingPanel OpenLoadingPopup(GameObject _uiRoot)
	{
		if(null == sceneloading)
		{
			GameObject go = NGUITools.AddChild(_uiRoot, Resources.Load("Scene/Panels/Common/Panel00_CommonLoading") as GameObject );
			go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, -20000.0f);
			
			sceneloading = go.GetComponent<CommonLoadingPanel>();
		}
		else
		{
			NGUITools.SetActive(sceneloading.gameObject, true);
		}

		sceneloading.SetRandomStyle();
		return sceneloading;
	}
	
	public static void CloseLoadingPopup()
	{
		if(null == sceneloading)
			return;
		NGUITools.SetActive(sceneloading.gameObject, false);
	}
	
	private static bool IsSceneLoadingOpened()
	{
		if ((null != sceneloading) && sceneloading.gameObject.activeSelf)
		{
			return true;
		}

		return false;
	}
	#endregion

	#region Mini Loading Popup

	public static void ToggleMiniLoadingPopup(bool _b)
	{
		ClearMiniLoadingCancelTask();

		if(null == miniLoading)
		{
			InitMiniLoadingPopup();
		}
		
		NGUITools.SetActive(miniLoading, _b);
		
		if(_b)
		{
			for(int i = 0; i < miniLoadingTweens.Count; i++)
			{
				miniLoadingTweens[i].ResetToBeginning();
				miniLoadingTweens[i].PlayForward();
			}
		}
	}

	public static void InitMiniLoadingPopup()
	{
		if(null != miniLoading) return;
		
		miniLoading = NGUITools.AddChild(FindRootUI(), Resources.Load("Scene/Panels/Common/Panel00_CommonLoadingMini") as GameObject);
		miniLoading.transform.localPosition = new Vector3(miniLoading.transform.localPosition.x, miniLoading.transform.localPosition.y, -20000.0f);
		
		miniLoadingTweens = new List<TweenAlpha>(miniLoading.GetComponentsInChildren<TweenAlpha>());
		NGUITools.SetActive(miniLoading, false);
	}
	
	private static bool IsMiniLoadingOpened()
	{
		if(null != miniLoading && miniLoading.activeSelf)
			return true;
		return false;
	}

	public static void AddMiniLoadingCancelTask(Task _miniLoadingCancelTask)
	{
		miniLoadingCancelTask = _miniLoadingCancelTask;
	}

	public static void ClearMiniLoadingCancelTask()
	{
		if (miniLoadingCancelTask != null && miniLoadingCancelTask.Running)
		{
			miniLoadingCancelTask.Stop();
		}

		miniLoadingCancelTask = null;
	}
	
	#endregion
	
	#region Store Loading Popup
	
	public static void ToggleStoreLoadingPopup(bool _b)
	{
		if(null == storeLoading)
		{
			InitStoreLoadingPopup();
		}
		
		NGUITools.SetActive(storeLoading, _b);
	}
	
	public static void InitStoreLoadingPopup()
	{
		if(null != storeLoading) return;
		
		storeLoading = NGUITools.AddChild(FindRootUI(), Resources.Load("Scene/Panels/Common/Panel00_CommonLoadingStore") as GameObject);
		storeLoading.transform.localPosition = new Vector3(storeLoading.transform.localPosition.x, storeLoading.transform.localPosition.y, -20000.0f);
		
		NGUITools.SetActive(storeLoading, false);
	}
	
	private static bool IsStoreLoadingOpened()
	{
		if(null != storeLoading && storeLoading.activeSelf)
			return true;
		return false;
	}
	
	#endregion
	
	#region AD Loading Popup
	
	public static void ToggleAdLoadingPopup(bool _enabled)
	{
		if (null == adLoading)
		{
			InitAdLoadingPopup();
		}
		
		NGUITools.SetActive(adLoading, _enabled);
	}
	
	private static void InitAdLoadingPopup()
	{
		adLoading = NGUITools.AddChild(FindRootUI(), Resources.Load("Scene/Panels/Common/PanelAdLoading") as GameObject);
		adLoading.transform.localPosition = new Vector3(adLoading.transform.localPosition.x, adLoading.transform.localPosition.y, -20000.0f);
		
		NGUITools.SetActive(adLoading, false);
	}
	
	private static bool IsAdLoadingOpened()
	{
		if(null != adLoading && adLoading.gameObject.activeSelf)
			return true;
		return false;
	}
	
	#endregion
	
	#region Notification Popup
	
	public static CommonNotificationGame ShowGameNotification(string _msg, float _waitDuration = 2.0f)
	{
		return ShowGameNotification(FindRootUI(), _msg, _waitDuration);
	}
	
	public static CommonNotificationGame ShowGameNotification(GameObject _uiRoot, string _msg, float _waitDuration = 2.0f)
	{
		if(null != lastGameNotification)
		{
			lastGameNotification.DestroyWithoutTween();
		}
		
		GameObject go = NGUITools.AddChild(_uiRoot, Resources.Load("Scene/Panels/Common/Panel00_PopSlideNoticeMsg") as GameObject);
		go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, -20000.0f);
		
		lastGameNotification = go.GetComponent<CommonNotificationGame>();
		lastGameNotification.OnClosePanel = ShowGameNotification_Close;
		lastGameNotification.Initialize();
		lastGameNotification.Init(_msg, _waitDuration);
		
		return lastGameNotification;
	}
	private static void ShowGameNotification_Close()
	{
		lastGameNotification = null;
	}
	
	public static CommonNotificationSocial ShowSocialNotification(int _msgId, float _waitDuration = 2.0f)
	{
		return ShowSocialNotification(FindRootUI(), _msgId, null, _waitDuration);
	}
	
	public static CommonNotificationSocial ShowSocialNotification(int _msgId, string[] _params, float _waitDuration = 2.0f)
	{
		return ShowSocialNotification(FindRootUI(), _msgId, _params, _waitDuration);
	}
	
	public static CommonNotificationSocial ShowSocialNotification(GameObject _uiRoot, int _msgId, string[] _params = null, float _waitDuration = 2.0f)
	{
		GameObject go = NGUITools.AddChild(_uiRoot, Resources.Load("Scene/Panels/Common/Panel00_PopSlideSocialMsg") as GameObject);
		go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, -20000.0f);
		
		CommonNotificationSocial notification = go.GetComponent<CommonNotificationSocial>();
		notification.Init(_msgId, _params, _waitDuration);
		
		return notification;
	}
	#endregion
}
