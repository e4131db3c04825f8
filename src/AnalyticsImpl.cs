/*
 * Defines the analytics backend contract as a class of empty virtual methods. A subclass overrides
 * only the events it can send, and every other call silently does nothing. Make is the factory the
 * static facade calls once; it returns a FabricImpl, so changing the backend means changing only
 * that line.
 */
using UnityEngine;

public class AnalyticsImpl {

	public AnalyticsImpl () {
	}

	/// <summary>
	/// The return type is the base class, so the facade keeps working with any subclass returned
	/// here. A subclass that overrides nothing turns all tracking into no-ops.
	/// </summary>
	public static AnalyticsImpl Make () {
		return new FabricImpl ();
	}

	/// <summary>
	/// The bodies are empty rather than abstract, so a missing override is not a compile error; it
	/// just drops that event.
	/// </summary>
	public virtual void SetUserId(string _uid) {}

	public virtual void TrackPage(string _page) {}

	public virtual void TrackClientError(string _code, string _where, string _desc = "") {}

	public virtual void TrackServerError(string _code, string _where, string _desc = "") {}

	public virtual void TrackLogin(string _platformType, string _gameId) {}

	public virtual void TrackPromotionClickDownload(string _appId) {}

	public virtual void TrackPromotionInstalled(string _appId) {}

	public virtual void TrackUIFlowTutorial(int _tutorialId) {}

	public virtual void TrackUIStageTutorial(int _stageId) {}

	public virtual void TrackInGameTutorial(int _stageId, int _tutorialId) {}

	public virtual void TrackInGameTutorialStart(int _stageId, int _tutorialId) {}

	public virtual void TrackInGameTutorialEnd(int _stageId, int _tutorialId) {}

	public virtual void TrackAdventurePlaying(int _stageId) {}

	public virtual void TrackAdventureClear(int _stageId, bool _clear, int _score, int _time, int _star, string _mission) {}

	public virtual void TrackCrazyPlaying(int _crazyId, int _step) {}

	public virtual void TrackCrazyClear(int _crazyId, int _step, bool _clear, int _score, int _time) {}

	public virtual void TrackRace5Playing(int _leagueId, int _stageId) {}

	public virtual void TrackRace5Clear(int _leagueId, int _stageId, bool _clear, int _score, int _time, int _rank) {}

	public virtual void TrackRace2Playing(TYPE_PVP _type, int _stageId) {}

	public virtual void TrackRace2Clear(TYPE_PVP _type, int _stageId, bool _clear, int _score, int _time, int _rank, int _turn) {}

	public virtual void TrackSocial(string _action, int _amount = 1) {}

	public virtual void TrackWatch(string _scene, string _code = "") {}

	public virtual void TrackWatchComplete(string _scene, string _code = "") {}

	public virtual void TrackBuy(string _name, int _amount = 1, string _where = "") {}

	public virtual void TrackBuyComplete(string _name, int _amount = 1, string _where = "") {}

	public virtual void TrackUse(string _name, int _amount = 1, string _where = "") {}

	public virtual void TrackPurchasing(string _productId, float _price, string _payload) {}

	public virtual void TrackPurchaseComplete(string _productId, float _price) {}

}
