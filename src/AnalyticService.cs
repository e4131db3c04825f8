/*
 * Gives the game one static entry point for analytics: every method forwards its arguments
 * unchanged to a single shared AnalyticsImpl. Which backend receives the events is decided once,
 * by AnalyticsImpl.Make. Callers never hold an instance; they call the static methods, and the
 * type initializer makes sure impl exists before the first one runs.
 */
using UnityEngine;

public class AnalyticService {

	/// <summary>
	/// Shared by all calls and set only in the static constructor. Because it is readonly, the
	/// backend cannot be swapped while the game runs.
	/// </summary>
	private static readonly AnalyticsImpl impl;

	public AnalyticService() {
	}

	/// <summary>
	/// Runs once, before the first static member is used, so no forwarding method needs a null
	/// check on impl.
	/// </summary>
	static AnalyticService() {
		impl = AnalyticsImpl.Make ();
	}

	public static void SetUserId(string _uid) {
		impl.SetUserId (_uid);
	}

	public static void TrackPage(string _page) {
		impl.TrackPage (_page);
	}

	/// <summary>
	/// The optional defaults here are the ones callers actually get. C# binds defaults at the call
	/// site, and this method always passes all three arguments on, so the defaults declared on the
	/// impl overrides are never used through this path.
	/// </summary>
	public static void TrackClientError(string _code, string _where, string _desc = "") {
		impl.TrackClientError (_code, _where, _desc);
	}

	public static void TrackServerError(string _code, string _where, string _desc = "") {
		impl.TrackServerError (_code, _where, _desc);
	}

	public static void TrackLogin(string _platformType, string _gameId) {
		impl.TrackLogin (_platformType, _gameId);
	}

	public static void TrackPromotionClickDownload(string _appId) {
		impl.TrackPromotionClickDownload (_appId);
	}

	public static void TrackPromotionInstalled(string _appId) {
		impl.TrackPromotionInstalled (_appId);
	}

	public static void TrackUIFlowTutorial(int _tutorialId) {
		impl.TrackUIFlowTutorial (_tutorialId);
	}

	public static void TrackUIStageTutorial(int _stageId) {
		impl.TrackUIStageTutorial (_stageId);
	}

	public static void TrackInGameTutorial(int _stageId, int _tutorialId) {
		impl.TrackInGameTutorial (_stageId, _tutorialId);
	}

	public static void TrackInGameTutorialStart(int _stageId, int _tutorialId) {
		impl.TrackInGameTutorialStart (_stageId, _tutorialId);
	}

	public static void TrackInGameTutorialEnd(int _stageId, int _tutorialId) {
		impl.TrackInGameTutorialEnd (_stageId, _tutorialId);
	}

	public static void TrackAdventurePlaying(int _stageId) {
		impl.TrackAdventurePlaying (_stageId);
	}

	public static void TrackAdventureClear(int _stageId, bool _clear, int _score, int _time, int _star, string _mission) {
		impl.TrackAdventureClear (_stageId, _clear, _score, _time, _star, _mission);
	}

	public static void TrackCrazyPlaying(int _crazyId, int _step) {
		impl.TrackCrazyPlaying (_crazyId, _step);
	}

	public static void TrackCrazyClear(int _crazyId, int _step, bool _clear, int _score, int _time) {
		impl.TrackCrazyClear (_crazyId, _step, _clear, _score, _time);
	}

	public static void TrackRace5Playing(int _leagueId, int _stageId) {
		impl.TrackRace5Playing (_leagueId, _stageId);
	}

	public static void TrackRace5Clear(int _leagueId, int _stageId, bool _clear, int _score, int _time, int _rank) {
		impl.TrackRace5Clear (_leagueId, _stageId, _clear, _score, _time, _rank);
	}

	public static void TrackRace2Playing(TYPE_PVP _type, int _stageId) {
		impl.TrackRace2Playing (_type, _stageId);
	}

	public static void TrackRace2Clear(TYPE_PVP _type, int _stageId, bool _clear, int _score, int _time, int _rank, int _turn) {
		impl.TrackRace2Clear (_type, _stageId, _clear, _score, _time, _rank, _turn);
	}

	public static void TrackSocial(string _action, int _amount = 1) {
		impl.TrackSocial (_action, _amount);
	}

	public static void TrackWatch(string _scene, string _code = "") {
		impl.TrackWatch (_scene, _code);
	}

	public static void TrackWatchComplete(string _scene, string _code = "") {
		impl.TrackWatchComplete (_scene, _code);
	}

	/// <summary>
	/// TrackBuy, TrackBuyComplete and TrackUse share one signature, so the backend tells them apart
	/// only by which method is called.
	/// </summary>
	public static void TrackBuy(string _name, int _amount = 1, string _where = "") {
		impl.TrackBuy (_name, _amount, _where);
	}

	public static void TrackBuyComplete(string _name, int _amount = 1, string _where = "") {
		impl.TrackBuyComplete (_name, _amount, _where);
	}
		
	public static void TrackUse(string _name, int _amount = 1, string _where = "") {
		impl.TrackUse (_name, _amount, _where);
	}

	/// <summary>
	/// Of the two purchase methods, only this one carries a payload string; TrackPurchaseComplete
	/// takes just the product id and price.
	/// </summary>
	public static void TrackPurchasing(string _productId, float _price, string _payload) {
		impl.TrackPurchasing (_productId, _price, _payload);
	}

	public static void TrackPurchaseComplete(string _productId, float _price) {
		impl.TrackPurchaseComplete (_productId, _price);
	}

}
