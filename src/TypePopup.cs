/// <summary>
/// Names every popup window the game can show, grouped as account and login checks, shops and
/// purchases, social, inventory and league screens, stage and race readiness, and the loading,
/// pause, clear and fail screens of each game mode. Members count up from none at 0, and three of
/// them are pinned to explicit numbers. TYPE_POPUP_NAV is a separate set with one member.
/// </summary>
public enum TYPE_POPUP
{
	none,
	agreement,
	agreementPush,
	agreementOk,
	
	login,
	selectAccount,
	
	unregist,
	unregistDone,
	loginBan,
	loginBanCancelDone,
	loginUnregist,
	loginUnregistCancelDone,
	loginSanctionP,
	loginSanctionE,
	loginSleep,
	loginSleepCancelDone,
	
	//----------------
	exitApp,
	
	needCoin,
	needCube,
	buyConfirm,
	buyComplete,
	buyCompleteEventShop,
	
	webview,
	update,
	notice,
	
	rewardSpin,
	spinRewardConfirm,
	
	setting,
	LanguageSelection,
	credit,
	
	invitationConfirm,
	keyAsk,
	coupon,
	
	purchaseError,
	adError,
	
	nickname,
	
	adRewardConfirm,
	
	events,
	eventsRewardConfirm,
	
	friends,
	friendInfo,
	
	achievement,
	achievementReward,
	
	message,
	messageReward,
	keyRequestConfirm,
	keySendConfirm,
	keyPurchaseConfirm,
	
	batteryNormal,
	batteryCrazy,
	batteryRace,
	
	gatcha,
	gatchaOverlapResult,
	carCardpackResult,
	petCardpackResult,
	invenCubie,
	invenPet,
	invenReward,
	coinShop,
	cubeShop,
	/// <summary>
	/// The 60 equals the implicit count (none is 0, cubeShop is 59), so it skips nothing. A member
	/// inserted anywhere above would push cubeShop to 60 as well, and the two names would share one
	/// value.
	/// </summary>
	cubeShopAU=60,
	
	eventShop,
	packagePurchaseConfirm,
	overlapPurchaseConfirm,
	packagePurchaseResult,
	randomBoxPurchaseResult,
	needBlackCube,
	
	//----------------
	stageWorld,
	crazyWorld,
	gameReadyStage,
	gameReadyCrazy,
	gameReadyRace5,
	gameReadyRace5B,
	gameReadyRace2,
	gameReadyRace2B,
	
	gameRaceRank,
	userInfo,
	newLeagueOpen,
	leagueRestart,
	leagueReward,
	
	//----------------
	gameExitConfirm,
	gameRollbackConfirm,
	gameLoadingTutorial,
	gameUiTutorial,
	gameLoadingStage,
	gameLoadingStage10,
	gamePauseStage,
	gameUiStage,
	gameUiStage10,
	gameClearStage,
	gameFailStage,
	
	advClearReward,
	advChapterClearReward,
	
	gameLoadingCrazy,
	gamePauseCrazy,
	gameUiCrazy,
	gameClearCrazy,
	gameFailCrazy,
	
	crazyRewardPreview,
	crazyRewardView,
	crazyOpen,
	crazyContinue,
	
	gameLoadingRace5,
	gameLoadingRace2,
	gamePauseRace,
	gameUiRace,
	gameClearRace5,
	gameFailRace5,
	clearRewardRace5,
	gameClearRace2,
	gameFailRace2,
	
	gameLoadingRaceReplay,
	gameUiRaceReplay,
	
	gameClearShow,
	gameShare,
	gameRetry,
	
	lobbyTutorial,
	gameTutorial,
	
	inGameTutorialAction,
	inGameTutorialMessage,
	
	normalConfirm,
	WarnGuestPay,
	
	ReviewInduction,
	GameCenterInduction,
	skillRewardItem,
	
	ItemInfo,
	UpdateSoon,
	
	SendRace2Msg,
	SocialLoginConfirm,
	
	/// <summary>
	/// Likewise, 129 and 130 match the implicit count, since SocialLoginConfirm is 128, and
	/// promotion follows as 131.
	/// </summary>
	MonthlyRewardAU=129,
	CsConfirmAU=130,
	
	promotion,
	promotionReward
}

public enum TYPE_POPUP_NAV
{
	NavTL_CC,
}
