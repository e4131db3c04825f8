/*
 * Builds the events the game sends through G.ED, reusing objects from a pool kept per event class
 * so the same objects serve many sends. Each public factory picks an event id, takes an object
 * through the private Get<T> and fills in only the fields that event carries, mostly through small
 * helpers such as UI, Num, Popup or Action. An object stays taken from Get until something calls
 * its Clear: EventDispatcher.DispatchEvent does so after its listeners run, and Clear here does so
 * for every pooled object at once. Init drops the pool entirely.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the events sent through G.ED. Events come from a pool per event class: one is taken when
/// made and given back when its dispatch ends (EventBase.Clear). Clear gives every event back at a
/// scene change; Init empties the pool.
/// </summary>
public static class EventCreator
{
	/// <summary>
	/// Maps each concrete event class to every object of that class made so far, free or taken. A
	/// list only ever holds objects of its key type, because only Get&lt;T&gt; adds to it and it
	/// adds new T() under typeof(T). Only Init shrinks the pool, so each list grows to the largest
	/// number of that class that were taken at the same time.
	/// </summary>
	private static Dictionary<Type, List<EventBase>> pool = new Dictionary<Type, List<EventBase>>();

	/// <summary>
	/// Forgets all pooled objects; events a caller still holds stay usable but are never handed out
	/// again, and the next Get of each class starts a new, empty list.
	/// </summary>
	public static void Init()
	{
		pool.Clear();
	}

	/// <summary>
	/// Marks every pooled event free by calling its Clear, including one whose dispatch is still
	/// running and one that was made but never dispatched. After this, the next Get of that class
	/// may return the same object that an earlier holder still has.
	/// </summary>
	public static void Clear()
	{
		foreach (List<EventBase> events in pool.Values)
		{
			for (int i = 0; i < events.Count; i++)
				events[i].Clear();
		}
	}

	/// <summary>
	/// Returns the first free object of class T, or a new one when all are taken, and marks it
	/// taken under the given id. Example: a listener of a COMBO event that itself sends a TURN
	/// event gets a second EActionEvent, because the first stays taken until its own dispatch ends;
	/// that list then holds two objects, and both are reused later.
	/// </summary>
	private static T Get<T>(CubieEventType _type) where T : EventBase, new()
	{
		List<EventBase> events;
		// The first request for a class creates its list, so no event class has to be registered
		// in advance.
		if (!pool.TryGetValue(typeof(T), out events))
		{
			events = new List<EventBase>();
			pool.Add(typeof(T), events);
		}

		// A linear scan in list order, so the oldest free object is reused first; the cast cannot
		// fail because the list holds only T.
		T e = events.Find(e1 => !e1.isUsing) as T;
		if (e == null)
		{
			e = new T();
			events.Add(e);
		}
		// Only type and isUsing are set here; every other field keeps what the object's last use
		// left unless the factory overwrites it. EUIEvent as shown has no Clear of its own, so for
		// it that includes id, num, trans and the rest.
		e.type = _type;
		e.isUsing = true;
		return e;
	}

	/// <summary>
	/// A UI event with only its id set; each helper below starts from this one and then sets one
	/// field.
	/// </summary>
	private static EUIEvent UI(CubieEventType _type) { return Get<EUIEvent>(_type); }
	/// <summary>
	/// Carries an item, group, product, message or index number in the id field; which one it is
	/// depends only on the event id.
	/// </summary>
	private static EUIEvent UI(CubieEventType _type, int _id)
	{
		var e = UI(_type);
		e.id = _id;
		return e;
	}
	/// <summary>
	/// Counts, coin and cube amounts, scores and server user totals all travel in this one num
	/// field.
	/// </summary>
	private static EUIEvent Num(CubieEventType _type, int _num)
	{
		var e = UI(_type);
		e.num = _num;
		return e;
	}
	private static EUIEvent Chapter(CubieEventType _type, int _chapterID)
	{
		var e = UI(_type);
		e.chapterID = _chapterID;
		return e;
	}
	/// <summary>
	/// Popup events name the popup in popupType.
	/// </summary>
	private static EUIEvent Popup(CubieEventType _type, TYPE_POPUP _popupType)
	{
		var e = UI(_type);
		e.popupType = _popupType;
		return e;
	}
	/// <summary>
	/// The float field quality carries volume levels as well as quality settings. Example:
	/// ChangeBgmVolume(0.5f) gives an EUIEvent with type CHANGE_BGM_VOLUME and quality 0.5.
	/// </summary>
	private static EUIEvent Quality(CubieEventType _type, float _quality)
	{
		var e = UI(_type);
		e.quality = _quality;
		return e;
	}
	/// <summary>
	/// Lobby events name the lobby scene in lobbySceneType.
	/// </summary>
	private static EUIEvent Lobby(CubieEventType _type, LobbySceneType _sceneType)
	{
		var e = UI(_type);
		e.lobbySceneType = _sceneType;
		return e;
	}
	/// <summary>
	/// Pairs a friend entry with whether it is now selected; the DUserFriend reference is stored as
	/// passed.
	/// </summary>
	private static EUIEvent Friend(CubieEventType _type, DUserFriend _user, bool _selected)
	{
		var e = UI(_type);
		e.userInfo = _user;
		e.selected = _selected;
		return e;
	}
	/// <summary>
	/// Game events come from their own EGameEvent list, apart from the UI pool.
	/// </summary>
	private static EGameEvent GameE(CubieEventType _type) { return Get<EGameEvent>(_type); }
	private static EGameEvent GameE(CubieEventType _type, Vector3 _pos)
	{
		var e = GameE(_type);
		e.pos = _pos;
		return e;
	}
	/// <summary>
	/// Action events with a position; the TURN_NOT_FIRST and PAUSE_END factories skip this helper
	/// and so do not set pos.
	/// </summary>
	private static EActionEvent Action(CubieEventType _type, Vector3 _pos)
	{
		var e = Get<EActionEvent>(_type);
		e.pos = _pos;
		return e;
	}

	#region Scene
	/// <summary>
	/// Scene changes use ESceneEvent, whose only payload is the target scene.
	/// </summary>
	public static ESceneEvent ChangeSceneEvent(TYPE_SCENE _sceneType)
	{
		var e = Get<ESceneEvent>(CubieEventType.SCENE_CHANGE);
		e.sceneType = _sceneType;
		return e;
	}
	#endregion

	#region Popup
	/// <summary>
	/// The only popup event that also sets a Transform, in trans.
	/// </summary>
	public static EUIEvent OpenPopup(TYPE_POPUP _popupType, Transform _trans)
	{
		var e = Popup(CubieEventType.OPEN_POPUP, _popupType);
		e.trans = _trans;
		return e;
	}
	public static EUIEvent ClosePopup(TYPE_POPUP _popupType) { return Popup(CubieEventType.CLOSE_POPUP, _popupType); }
	public static EUIEvent EndOpeningWholePopup(TYPE_POPUP _popupType) { return Popup(CubieEventType.END_OPENING_WHOLE_POPUP, _popupType); }
	public static EUIEvent StartClosingWholePopup(TYPE_POPUP _popupType) { return Popup(CubieEventType.START_CLOSING_WHOLE_POPUP, _popupType); }
	public static EUIEvent StartPopupOpeningTween(TYPE_POPUP _popupType) { return Popup(CubieEventType.START_POPUP_OPENING_TWEEN, _popupType); }
	/// <summary>
	/// Unlike the other popup events, this one sets no popupType, so the object holds whatever
	/// popupType its last use left.
	/// </summary>
	public static EUIEvent EndPopupOpeningTween() { return UI(CubieEventType.END_POPUP_OPENING_TWEEN); }
	public static EUIEvent StartPopupClosingTween(TYPE_POPUP _popupType) { return Popup(CubieEventType.START_POPUP_CLOSING_TWEEN, _popupType); }
	public static EUIEvent ItemInfoOpen() { return UI(CubieEventType.ITEM_INFO_OPEN); }
	public static EUIEvent ItemInfoClose() { return UI(CubieEventType.ITEM_INFO_CLOSE); }
	#endregion

	#region Settings
	public static EUIEvent ChangeBgmVolume(float _volume) { return Quality(CubieEventType.CHANGE_BGM_VOLUME, _volume); }
	public static EUIEvent ChangeSfxVolume(float _volume) { return Quality(CubieEventType.CHANGE_SFX_VOLUME, _volume); }
	public static EUIEvent ChangeGameQuality(float _quality) { return Quality(CubieEventType.CHANGE_GAME_QUALITY, _quality); }
	public static EUIEvent ChangeGameQualityBar(float _quality) { return Quality(CubieEventType.CHANGE_GAME_QUALITY_BAR, _quality); }
	public static EUIEvent ChangeLanguage() { return UI(CubieEventType.CHANGE_LANGUAGE); }
	public static EUIEvent CompleteAgreement() { return UI(CubieEventType.COMPLETE_AGREEMENT); }
	public static EUIEvent ClickAndroidBackButton() { return UI(CubieEventType.CLICK_ANDROID_BACK_BUTTON); }
	/// <summary>
	/// The sound to play travels in soundType.
	/// </summary>
	public static EUIEvent PlaySfxUI(SoundType _soundType)
	{
		var e = UI(CubieEventType.PLAY_SFX_UI);
		e.soundType = _soundType;
		return e;
	}
	public static EUIEvent CompleteNetworkRequest() { return UI(CubieEventType.COMPLETE_NETWORK_REQUEST); }
	#endregion

	#region Lobby
	public static EUIEvent ChangeLobbyScene(LobbySceneType _sceneType) { return Lobby(CubieEventType.CHANGE_LOBBY_SCENE, _sceneType); }
	public static EUIEvent ClickLobbyNavigation(LobbySceneType _sceneType) { return Lobby(CubieEventType.CLICK_LOBBY_NAVIGATION, _sceneType); }
	public static EUIEvent ClickPrevLobbyScene() { return UI(CubieEventType.CLICK_PREV_LOBBY_SCENE); }
	public static EUIEvent ClickNextLobbyScene() { return UI(CubieEventType.CLICK_NEXT_LOBBY_SCENE); }
	public static EUIEvent CompleteLobbyInit() { return UI(CubieEventType.COMPLETE_LOBBY_INIT); }
	public static EUIEvent CompleteLobbyInitAll() { return UI(CubieEventType.COMPLETE_LOBBY_INIT_ALL); }
	/// <summary>
	/// Stores the transform of _go in objTF, so _go must not be null here; the pet version below
	/// works the same way.
	/// </summary>
	public static EUIEvent CreateLobbyCubie(LobbySceneType _sceneType, GameObject _go)
	{
		var e = Lobby(CubieEventType.CREATE_LOBBY_CUBIE, _sceneType);
		e.objTF = _go.transform;
		return e;
	}
	public static EUIEvent CreateLobbyPet(LobbySceneType _sceneType, GameObject _go)
	{
		var e = Lobby(CubieEventType.CREATE_LOBBY_PET, _sceneType);
		e.objTF = _go.transform;
		return e;
	}
	public static EUIEvent ChangeMyCubieOnUI() { return UI(CubieEventType.CHANGE_MY_CUBIE_ON_UI); }
	/// <summary>
	/// Uses the same event id as ChangeMyCubieOnUI and adds the given number in id, so listeners of
	/// that id receive both kinds of send.
	/// </summary>
	public static EUIEvent ChangeMyCharacterOnUI(int _mid) { return UI(CubieEventType.CHANGE_MY_CUBIE_ON_UI, _mid); }
	public static EUIEvent ChangeMyPetOnUI() { return UI(CubieEventType.CHANGE_MY_PET_ON_UI); }
	/// <summary>
	/// The changed parameter kind travels in cpeType.
	/// </summary>
	public static EUIEvent ChangedCPE(CreateParam.TYPE_CPE _cpeType)
	{
		var e = UI(CubieEventType.CHANGED_CPE);
		e.cpeType = _cpeType;
		return e;
	}
	public static EUIEvent AddCoin(int _num) { return Num(CubieEventType.ADD_COIN, _num); }
	public static EUIEvent AddCube(int _num) { return Num(CubieEventType.ADD_CUBE, _num); }
	public static EUIEvent StartSkillRewardAct() { return UI(CubieEventType.START_SKILL_REWARD_ACT); }
	public static EUIEvent EndSkillRewardActCoin() { return UI(CubieEventType.END_SKILL_REWARD_ACT_COIN); }
	public static EUIEvent EndSkillRewardActGem() { return UI(CubieEventType.END_SKILL_REWARD_ACT_GEM); }
	public static EUIEvent HitSpinArrow() { return UI(CubieEventType.HIT_SPIN_ARROW); }
	public static EUIEvent OpenRaceReadyPopup() { return UI(CubieEventType.OPEN_RACE_READY_POPUP); }
	/// <summary>
	/// The server's count goes in num, like the coin and cube amounts above.
	/// </summary>
	public static EUIEvent ReceiveTotalRaceUserCountFromServer(int _count) { return Num(CubieEventType.RECEIVE_TOTAL_RACE_USER_COUNT_FROM_SERVER, _count); }
	public static EUIEvent TakeShareImage() { return UI(CubieEventType.TAKE_SHARE_IMAGE); }
	/// <summary>
	/// Focus events carry the focused object's Transform in trans.
	/// </summary>
	public static EUIEvent EnableTutorialFocus(Transform _trans, TutorialFocusType _focusType)
	{
		var e = UI(CubieEventType.ENABLE_TUTORIAL_FOCUS);
		e.trans = _trans;
		return e;
	}
	public static EUIEvent DisableTutorialFocus(Transform _trans)
	{
		var e = UI(CubieEventType.DISABLE_TUTORIAL_FOCUS);
		e.trans = _trans;
		return e;
	}
	public static EUIEvent ClickObjectButton() { return UI(CubieEventType.CLICK_OBJECT_BUTTON); }
	/// <summary>
	/// The read message's number goes in id; the error variant sets nothing beyond its event id.
	/// </summary>
	public static EUIEvent SuccessMsgRead(int _id) { return UI(CubieEventType.SUCCESS_MSG_READ, _id); }
	public static EUIEvent ErrorMsgRead() { return UI(CubieEventType.ERROR_MSG_READ); }
	#endregion

	#region New counts
	/// <summary>
	/// Each badge count below sends its new value in num under its own event id.
	/// </summary>
	public static EUIEvent ChangeNewAchievementNum(int _num) { return Num(CubieEventType.CHANGE_NEW_ACHIEVEMENT_NUM, _num); }
	public static EUIEvent ChangeNewCompleteCollectionNum(int _num) { return Num(CubieEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM, _num); }
	public static EUIEvent ChangeNewCompleteCollectionNumCubie(int _num) { return Num(CubieEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM_CUBIE, _num); }
	public static EUIEvent ChangeNewCompleteCollectionNumPet(int _num) { return Num(CubieEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM_PET, _num); }
	public static EUIEvent ChangeLuckySpinNum(int _num) { return Num(CubieEventType.CHANGE_LUCKY_SPIN_NUM, _num); }
	public static EUIEvent ChangeRaceChallengeNum(int _num) { return Num(CubieEventType.CHANGE_RACE_CHALLENGE_NUM, _num); }
	public static EUIEvent NoticeAdCubistalNum(int _num) { return Num(CubieEventType.NOTICE_AD_CUBISTAL_NUM, _num); }
	public static EUIEvent ChangeNewFreeEventShopItemNum(int _num) { return Num(CubieEventType.CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM, _num); }
	#endregion

	#region Stage and crazy maps
	/// <summary>
	/// Chapter events keep the chapter in chapterID, not in id.
	/// </summary>
	public static EUIEvent ClickStageChapter(int _chapterID) { return Chapter(CubieEventType.CLICK_STAGE_CHAPTER, _chapterID); }
	public static EUIEvent ClickCrazyChapter(int _chapterID) { return Chapter(CubieEventType.CLICK_CRAZY_CHAPTER, _chapterID); }
	public static EUIEvent ClosePanelCrazyWorld(int _chapterID) { return Chapter(CubieEventType.CLOSE_PANEL_CRAZY_WORLD, _chapterID); }
	public static EUIEvent RequestCreatingCrazyMap(int _chapterID) { return Chapter(CubieEventType.REQUEST_CREATING_CRAZY_MAP, _chapterID); }
	public static EUIEvent CreateCrazyMap() { return UI(CubieEventType.CREATE_CRAZY_MAP); }
	public static EUIEvent ClickCharacterOnCrazyMap() { return UI(CubieEventType.CLICK_CHARACTER_ON_CRAZY_MAP); }
	public static EUIEvent MoveEndCharacterOnCrazyMap() { return UI(CubieEventType.MOVE_END_CHARACTER_ON_CRAZY_MAP); }
	public static EUIEvent ClickCrazyWorldItem(int _id) { return UI(CubieEventType.CLICK_CRAZY_WORLD_ITEM, _id); }
	public static EUIEvent ClickCrazyWorldItemLock(int _id) { return UI(CubieEventType.CLICK_CRAZY_WORLD_ITEM_LOCK, _id); }
	public static EUIEvent ClickLobbyAdvStage() { return UI(CubieEventType.CLICK_LOBBY_ADV_STAGE); }
	/// <summary>
	/// The only factory that fills stageID.
	/// </summary>
	public static EUIEvent MoveEndCharacterOnStageMap(int _stageID)
	{
		var e = UI(CubieEventType.MOVE_END_CHARACTER_ON_STAGE_MAP);
		e.stageID = _stageID;
		return e;
	}
	public static EUIEvent CompleteCubieStoneSendToBoss() { return UI(CubieEventType.COMPLETE_CUBIE_STONE_SEND_TO_BOSS); }
	public static EUIEvent HidePumpkinAfterSendCubieStone() { return UI(CubieEventType.HIDE_PUMPKIN_AFTER_SEND_CUBIE_STONE); }
	public static EUIEvent ClickStageWorldItem(int _id) { return UI(CubieEventType.CLICK_STAGE_WORLD_ITEM, _id); }
	public static EUIEvent ClickStageWorldItemLock(int _id) { return UI(CubieEventType.CLICK_STAGE_WORLD_ITEM_LOCK, _id); }
	public static EUIEvent ChangeChapterFocus() { return UI(CubieEventType.CHANGE_CHAPTER_FOCUS); }
	public static EUIEvent CompleteStageMapCreation() { return UI(CubieEventType.COMPLETE_STAGE_MAP_CREATION); }
	public static EUIEvent CompleteStageWorldInit() { return UI(CubieEventType.COMPLETE_STAGE_WORLD_INIT); }
	/// <summary>
	/// The clear score goes in num.
	/// </summary>
	public static EUIEvent UpdateAdvClearScore(int _score) { return Num(CubieEventType.UPDATE_ADV_CLEAR_SCORE, _score); }
	public static EUIEvent GetSuccessStar_1() { return UI(CubieEventType.GET_SUCCESS_STAR_1); }
	public static EUIEvent GetSuccessStar_2() { return UI(CubieEventType.GET_SUCCESS_STAR_2); }
	public static EUIEvent GetSuccessStar_3() { return UI(CubieEventType.GET_SUCCESS_STAR_3); }
	#endregion

	#region Shops, gacha, collection, achievements
	/// <summary>
	/// Shop item clicks and focuses pass the item's number in id.
	/// </summary>
	public static EUIEvent ClickCubieShopItem(int _id) { return UI(CubieEventType.CLICK_CUBIE_SHOP_ITEM, _id); }
	public static EUIEvent FocusCubieShopItem(int _id) { return UI(CubieEventType.FOCUS_CUBIE_SHOP_ITEM, _id); }
	public static EUIEvent ClickPetShopItem(int _id) { return UI(CubieEventType.CLICK_PET_SHOP_ITEM, _id); }
	public static EUIEvent FocusPetShopItem(int _id) { return UI(CubieEventType.FOCUS_PET_SHOP_ITEM, _id); }
	public static EUIEvent OpenShop_Cube() { return UI(CubieEventType.OPEN_SHOP_CUBE); }
	public static EUIEvent CloseShop_Cube() { return UI(CubieEventType.CLOSE_SHOP_CUBE); }
	public static EUIEvent OpenShop_Coin() { return UI(CubieEventType.OPEN_SHOP_COIN); }
	public static EUIEvent CloseShop_Coin() { return UI(CubieEventType.CLOSE_SHOP_COIN); }
	public static EUIEvent CubeShopAdItemEnabled() { return UI(CubieEventType.CUBE_SHOP_AD_ITEM_ENABLED); }
	public static EUIEvent EventShopItemEnabled() { return UI(CubieEventType.EVENT_SHOP_ITEM_ENABLED); }
	public static EUIEvent SuccessEventShopPurchase() { return UI(CubieEventType.SUCCESS_EVENT_SHOP_PURCHASE); }
	/// <summary>
	/// The gacha result dictionary is stored by reference, so listeners read the same object the
	/// caller passed.
	/// </summary>
	public static EUIEvent CompleteGatcha_Cubie(Dictionary<string, object> _json)
	{
		var e = UI(CubieEventType.COMPLETE_GATCHA_CUBIE);
		e.gatchatResultJson = _json;
		return e;
	}
	public static EUIEvent CompleteGatcha_Pet(Dictionary<string, object> _json)
	{
		var e = UI(CubieEventType.COMPLETE_GATCHA_PET);
		e.gatchatResultJson = _json;
		return e;
	}
	public static EUIEvent ClickCloseGatchaResult_Cubie() { return UI(CubieEventType.CLICK_CLOSE_GATCHA_RESULT_CUBIE); }
	public static EUIEvent ClickCloseGatchaResult_Pet() { return UI(CubieEventType.CLICK_CLOSE_GATCHA_RESULT_PET); }
	/// <summary>
	/// _pid and _gid both go in id.
	/// </summary>
	public static EUIEvent CompleteInvenReward(int _pid) { return UI(CubieEventType.COMPLETE_INVEN_REWARD, _pid); }
	public static EUIEvent ClickGroupBtn(int _gid) { return UI(CubieEventType.CLICK_GROUP_BTN, _gid); }
	public static EUIEvent ClickGroupDetailListItem(int _pid) { return UI(CubieEventType.CLICK_GROUP_DETAIL_LIST_ITEM, _pid); }
	public static EUIEvent FocusGroupDetailListItem(int _pid) { return UI(CubieEventType.FOCUS_GROUP_DETAIL_LIST_ITEM, _pid); }
	public static EUIEvent ClickCollectionRewardBtn() { return UI(CubieEventType.CLICK_COLLECTION_REWARD_BTN); }
	/// <summary>
	/// The thumbnail index goes in id.
	/// </summary>
	public static EUIEvent ClickCollectionThumbnail(int _index) { return UI(CubieEventType.CLICK_COLLECTION_THUMBNAIL, _index); }
	public static EUIEvent ClickCollectionPrev() { return UI(CubieEventType.CLICK_COLLECTION_PREV); }
	public static EUIEvent ClickCollectionNext() { return UI(CubieEventType.CLICK_COLLECTION_NEXT); }
	public static EUIEvent ReceiveCollectionReward() { return UI(CubieEventType.RECEIVE_COLLECTION_REWARD); }
	public static EUIEvent RemoveAllCollectionObj() { return UI(CubieEventType.REMOVE_ALL_COLLECTION_OBJ); }
	/// <summary>
	/// Sets more fields than any other factory: the index in id, _has in usable, and objTF,
	/// objName, reward and grade as given.
	/// </summary>
	public static EUIEvent CreateObjOnCollectionStage(Transform _tf, string _name, bool _has, bool _reward, int _index, int _grade)
	{
		var e = UI(CubieEventType.CREATE_OBJ_ON_COLLECTION_STAGE, _index);
		e.objTF = _tf;
		e.objName = _name;
		e.usable = _has;
		e.reward = _reward;
		e.grade = _grade;
		return e;
	}
	/// <summary>
	/// The achievement goes in achievementID rather than in id.
	/// </summary>
	public static EUIEvent SuccessAchievementReward(int _achievementID)
	{
		var e = UI(CubieEventType.SUCCESS_ACHIEVEMENT_REWARD);
		e.achievementID = _achievementID;
		return e;
	}
	public static EUIEvent ErrorAchievementReward() { return UI(CubieEventType.ERROR_ACHIEVEMENT_REWARD); }
	#endregion

	#region Friends
	/// <summary>
	/// Both friend toggles share the Friend helper; only the event id differs.
	/// </summary>
	public static EUIEvent ToggleKeySendTarget(DUserFriend _user, bool _selected) { return Friend(CubieEventType.TOGGLE_KEY_SEND_TARGET, _user, _selected); }
	public static EUIEvent ToggleKeySendAll() { return UI(CubieEventType.TOGGLE_KEY_SEND_ALL); }
	public static EUIEvent CanKeySendTargetAdd() { return UI(CubieEventType.CAN_KEY_SEND_TARGET_ADD); }
	public static EUIEvent CannotKeySendTargetAdd() { return UI(CubieEventType.CAN_NOT_KEY_SEND_TARGET_ADD); }
	public static EUIEvent ClickItem_InvitationView(DUserFriend _user, bool _selected) { return Friend(CubieEventType.CLICK_ITEM_INVITATION_VIEW, _user, _selected); }
	public static EUIEvent ClickSelectAllItemInvitationView() { return UI(CubieEventType.CLICK_SELECT_ALL_ITEM_INVITATION_VIEW); }
	public static EUIEvent CanInvitationTargetAdd() { return UI(CubieEventType.CAN_INVITATION_TARGET_ADD); }
	public static EUIEvent CannotInvitationTargetAdd() { return UI(CubieEventType.CAN_NOT_INVITATION_TARGET_ADD); }
	#endregion

	#region In-game
	/// <summary>
	/// The exit click is a UI event, while the rest of this region makes game, action, battery and
	/// item events.
	/// </summary>
	public static EUIEvent ClickExitInGame() { return UI(CubieEventType.CLICK_EXIT_INGAME); }
	/// <summary>
	/// Hands listeners the car actor in carActor.
	/// </summary>
	public static EGameEvent CarInitEvent(CarActor _car)
	{
		var e = GameE(CubieEventType.CAR_INIT);
		e.carActor = _car;
		return e;
	}
	/// <summary>
	/// isFirst is set only here and in GameEndEvent.
	/// </summary>
	public static EGameEvent GameReadyEvent(bool _isFirst)
	{
		var e = GameE(CubieEventType.GAME_READY);
		e.isFirst = _isFirst;
		return e;
	}
	public static EGameEvent GameStartEvent() { return GameE(CubieEventType.GAME_START); }
	public static EGameEvent GameResumeEvent() { return GameE(CubieEventType.GAME_RESUME); }
	public static EGameEvent GameEndEvent(Vector3 _pos, bool _isFirst)
	{
		var e = GameE(CubieEventType.GAME_END, _pos);
		e.isFirst = _isFirst;
		return e;
	}
	/// <summary>
	/// GameOver and GameOverFx carry the same data, a position and the game-over kind, under two
	/// event ids.
	/// </summary>
	public static EGameEvent GameOverEvent(Vector3 _pos, TYPE_GAMEOVER _type)
	{
		var e = GameE(CubieEventType.GAME_OVER, _pos);
		e.gameoverType = _type;
		return e;
	}
	public static EGameEvent GameOverFxEvent(Vector3 _pos, TYPE_GAMEOVER _type)
	{
		var e = GameE(CubieEventType.GAME_OVER_FX, _pos);
		e.gameoverType = _type;
		return e;
	}
	/// <summary>
	/// These four pass only a position.
	/// </summary>
	public static EGameEvent BatteryReviveEvent(Vector3 _pos) { return GameE(CubieEventType.BATTERY_REVIVE, _pos); }
	public static EGameEvent BatteryReviveShowEvent(Vector3 _pos) { return GameE(CubieEventType.BATTERY_REVIVE_SHOW, _pos); }
	public static EGameEvent ReviveEvent(Vector3 _pos) { return GameE(CubieEventType.REVIVE, _pos); }
	public static EGameEvent LapEndEvent(Vector3 _pos) { return GameE(CubieEventType.LAP_END, _pos); }
	public static EGameEvent CompleteInGameStageLoad() { return GameE(CubieEventType.COMPLETE_INGAME_STAGE_LOAD); }
	public static EGameEvent InGameClear() { return GameE(CubieEventType.INGAME_CLEAR); }
	public static EGameEvent InGameFail() { return GameE(CubieEventType.INGAME_FAIL); }
	public static EGameEvent FireSignResultFanfare() { return GameE(CubieEventType.FIRE_SIGN_RESULT_FANFARE); }
	/// <summary>
	/// The animation sound kind goes in aniSoundType.
	/// </summary>
	public static EGameEvent AniSoundEvent(ANI_SOUND_TYPE _type)
	{
		var e = GameE(CubieEventType.PLAY_ANI_SOUND);
		e.aniSoundType = _type;
		return e;
	}
	public static EGameEvent FootStepAniSoundEvent() { return GameE(CubieEventType.PLAY_FOOT_STEP_SOUND); }
	public static EGameEvent FootStepLeftAniSoundEvent() { return GameE(CubieEventType.PLAY_FOOT_STEP_LEFT_SOUND); }
	public static EGameEvent FootStepRightAniSoundEvent() { return GameE(CubieEventType.PLAY_FOOT_STEP_RIGHT_SOUND); }
	public static EGameEvent ChangeObstacleIntoItem(Vector3 _pos) { return GameE(CubieEventType.CHANGE_OBSTACLE_INTO_ITEM, _pos); }
	public static EGameEvent EndChangingObstacleIntoItem() { return GameE(CubieEventType.END_CHANGING_OBSTACLE_INTO_ITEM); }
	public static EGameEvent StartFlyingByObstacle() { return GameE(CubieEventType.START_FLYING_BY_OBSTACLE); }
	/// <summary>
	/// Fills pos, result, score and perfect together; ActionTurnNotFirst below sets only result.
	/// </summary>
	public static EActionEvent ActionTurnEvent(Vector3 _pos, int _result, int _score, bool _perfect)
	{
		var e = Action(CubieEventType.TURN, _pos);
		e.result = _result;
		e.score = _score;
		e.perfect = _perfect;
		return e;
	}
	public static EActionEvent ActionTurnNotFirst(int _result)
	{
		var e = Get<EActionEvent>(CubieEventType.TURN_NOT_FIRST);
		e.result = _result;
		return e;
	}
	/// <summary>
	/// combo holds the count passed in.
	/// </summary>
	public static EActionEvent ActionComboEvent(Vector3 _pos, int _combo)
	{
		var e = Action(CubieEventType.COMBO, _pos);
		e.combo = _combo;
		return e;
	}
	public static EActionEvent ActionCheckPointEvent(Vector3 _pos) { return Action(CubieEventType.CHECK_POINT, _pos); }
	public static EActionEvent ActionPauseStartEvent(Vector3 _pos) { return Action(CubieEventType.PAUSE_START, _pos); }
	/// <summary>
	/// Sets no position, unlike PAUSE_START above.
	/// </summary>
	public static EActionEvent ActionPauseEndEvent() { return Get<EActionEvent>(CubieEventType.PAUSE_END); }
	public static EActionEvent ActionTeleportStartEvent(Vector3 _pos) { return Action(CubieEventType.TELEPORT_START, _pos); }
	/// <summary>
	/// Charge and damage share EBatteryEvent and differ only by event id; amount is stored as
	/// given.
	/// </summary>
	public static EBatteryEvent BatteryChargeEvent(int _amount)
	{
		var e = Get<EBatteryEvent>(CubieEventType.BATTERY_CHARGE);
		e.amount = _amount;
		return e;
	}
	public static EBatteryEvent BatteryDamageEvent(int _amount)
	{
		var e = Get<EBatteryEvent>(CubieEventType.BATTERY_DAMAGE);
		e.amount = _amount;
		return e;
	}
	/// <summary>
	/// Pickable hits also come from the pool, as an EHitItemEvent holding the position and tid.
	/// </summary>
	public static EHitItemEvent HitPickableEvent(Vector3 _pos, int _tid)
	{
		var e = Get<EHitItemEvent>(CubieEventType.PICKABLE);
		e.pos = _pos;
		e.tid = _tid;
		return e;
	}
	#endregion
}
