/*
 * Sends the game's analytics events to Answers, but only when CDSettings.current.name is "live";
 * under any other setting, every sending method returns before building anything. Tutorial and
 * page events become content views, and game modes become level start and end events named from
 * their ids. Shop, watch and promotion events become custom events whose attribute dictionaries
 * carry the details. SetUserId and both error methods are left empty.
 */
using UnityEngine;
using Fabric;
using Fabric.Answers;
using System;
using System.Collections.Generic;

public class FabricImpl : AnalyticsImpl {

    public FabricImpl()
	{		
	}

	/// <summary>
	/// Checked at the top of each sending method on every call, so a change to CDSettings.current
	/// takes effect on the next event.
	/// </summary>
	private bool CanLogging(){
        if (CDSettings.current.name != "live") {
			return false;
		}
		return true;
	}

	public override void SetUserId(string _uid) {
		// NOT SUPPOTRED
	}

	public override void TrackPage(string _page) {
		if (!CanLogging()) {
			return;
		}
		Answers.LogContentView (_page, null, null, null);
	}

	public override void TrackClientError(string _code, string _where, string _desc = "") {
		// NOT SUPPOTRED
	}

	public override void TrackServerError(string _code, string _where, string _desc = "") {
		// NOT SUPPOTRED
	}

	/// <summary>
	/// Passes null as the first argument and always reports success; the game id goes in as the
	/// user_id attribute.
	/// </summary>
	public override void TrackLogin(string _platformType, string _gameId) {
		
		if (!CanLogging()) {
			return;
		}

		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["platform"] = _platformType;
		_dict ["user_id"] = _gameId;

        Answers.LogLogin(null, true, _dict);
    }

	public override void TrackPromotionClickDownload(string _appId) {
		if (!CanLogging()) {
			return;
		}

		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["appid"] = _appId;

		Answers.LogCustom("PROMOTION_CLICK", _dict);
	}

	public override void TrackPromotionInstalled(string _appId) {
		if (!CanLogging()) {
			return;
		}

		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["appid"] = _appId;

		Answers.LogCustom("PROMOTION_INSTALLED", _dict);
	}

	public override void TrackUIFlowTutorial(int _tutorialId) {
		if (!CanLogging()) {
			return;
		}
		// The tutorial id is baked into the content name; for example, tutorial 4 logs
		// "TUTO_UF_S_4" with "1" as the second argument.
		Answers.LogContentView (string.Format ("TUTO_UF_S_{0}", _tutorialId), "1", null, null);
	}

	public override void TrackUIStageTutorial(int _stageId) {
		if (!CanLogging()) {
			return;
		}
		Answers.LogContentView (string.Format ("TUTO_US_S_{0}", _stageId), "1", null, null);
	}

	public override void TrackInGameTutorial(int _stageId, int _tutorialId) {
		if (!CanLogging()) {
			return;
		}
		Answers.LogContentView (string.Format ("TUTO_IG_S_{0}", _stageId), "1", _tutorialId.ToString(), null);
	}

	public override void TrackInGameTutorialStart(int _stageId, int _tutorialId) {
		if (!CanLogging()) {
			return;
		}
		// The start and end of an in-game tutorial share one name and differ only in the second
		// argument. TrackInGameTutorialStart(3, 7) logs "TUTO_IG_L_3", "0", "7", and the matching
		// end logs "TUTO_IG_L_3", "1", "7".
		Answers.LogContentView (string.Format ("TUTO_IG_L_{0}", _stageId), "0", _tutorialId.ToString(), null);
	}

	public override void TrackInGameTutorialEnd(int _stageId, int _tutorialId) {
		if (!CanLogging()) {
			return;
		}
		Answers.LogContentView (string.Format ("TUTO_IG_L_{0}", _stageId), "1", _tutorialId.ToString(), null);
	}

	public override void TrackAdventurePlaying(int _stageId) {
		if (!CanLogging()) {
			return;
		}
		// Level names carry the mode prefix and ids, so TrackAdventurePlaying(12) and
		// TrackAdventureClear(12, ...) both use "ADV_12" and can be paired.
		Answers.LogLevelStart (string.Format ("ADV_{0}", _stageId), null);
	}

	public override void TrackAdventureClear(int _stageId, bool _clear, int _score, int _time, int _star, string _mission) {
		if (!CanLogging()) {
			return;
		}
		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["time"] = _time;
		_dict ["stars"] = _star;
		_dict ["mission"] = _mission;
		// Score and clear go in as LogLevelEnd's own arguments, while time, stars and mission
		// travel as custom attributes.
		Answers.LogLevelEnd (string.Format ("ADV_{0}", _stageId), _score, _clear, _dict);
	}

	public override void TrackCrazyPlaying(int _crazyId, int _step) {
		if (!CanLogging()) {
			return;
		}
		// Crazy levels include the step: id 2 with step 5 becomes "CRA_2_5".
		Answers.LogLevelStart (string.Format ("CRA_{0}_{1}", _crazyId, _step), null);
	}

	public override void TrackCrazyClear(int _crazyId, int _step, bool _clear, int _score, int _time) {
		if (!CanLogging()) {
			return;
		}
		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["time"] = _time;
		Answers.LogLevelEnd (string.Format ("CRA_{0}_{1}", _crazyId, _step), _score, _clear, _dict);
	}

	public override void TrackRace5Playing(int _leagueId, int _stageId) {
		if (!CanLogging()) {
			return;
		}
		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["league"] = _leagueId;

		// League is an attribute, not part of the name, so all leagues share "RAC5_<stage>".
		Answers.LogLevelStart (string.Format ("RAC5_{0}", _stageId), _dict);
	}

	public override void TrackRace5Clear(int _leagueId, int _stageId, bool _clear, int _score, int _time, int _rank) {
		if (!CanLogging()) {
			return;
		}
		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["league"] = _leagueId;
		_dict ["time"] = _time;
		_dict ["rank"] = _rank;
		Answers.LogLevelEnd (string.Format ("RAC5_{0}", _stageId), _score, _clear, _dict);
	}

	public override void TrackRace2Playing(TYPE_PVP _type, int _stageId) {
		if (!CanLogging()) {
			return;
		}
		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		// TYPE_PVP is stored as its integer value.
		_dict ["vs"] = (int)_type;
		Answers.LogLevelStart (string.Format ("RAC2_{0}", _stageId), _dict);
	}

	public override void TrackRace2Clear(TYPE_PVP _type, int _stageId, bool _clear, int _score, int _time, int _rank, int _turn) {
		if (!CanLogging()) {
			return;
		}
		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["vs"] = (int)_type;
		_dict ["time"] = _time;
		_dict ["rank"] = _rank;
		_dict ["turn"] = _turn;
		Answers.LogLevelEnd (string.Format ("RAC2_{0}", _stageId), _score, _clear, _dict);
	}

	public override void TrackSocial(string _action, int _amount = 1) {
		if (!CanLogging()) {
			return;
		}
		// The amount is sent as a string in LogShare's second argument.
		Answers.LogShare(_action, _amount.ToString(), null, null, null);
	}

	public override void TrackWatch(string _scene, string _code = "") {
		if (!CanLogging()) {
			return;
		}
		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["cid"] = _scene;
		// Empty or null codes are left out of the attributes rather than sent as empty values.
		if (!string.IsNullOrEmpty (_code)) {
			_dict ["code"] = _code;
		}
		Answers.LogCustom ("WATCH", _dict);
	}

	public override void TrackWatchComplete(string _scene, string _code = "") {
		if (!CanLogging()) {
			return;
		}
		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["cid"] = _scene;
		if (!string.IsNullOrEmpty (_code)) {
			_dict ["code"] = _code;
		}
		Answers.LogCustom("WATCH_COMPLETE", _dict);
	}

	public override void TrackBuy(string _name, int _amount = 1, string _where = "") {
		if (!CanLogging()) {
			return;
		}
		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["cid"] = _name;
		if (!string.IsNullOrEmpty (_where)) {
			_dict ["where"] = _where;
		}
		// Amount is stored as a string here, unlike the numeric time and rank attributes of the
		// level events.
		_dict ["amount"] = _amount.ToString ();
		Answers.LogCustom("BUY", _dict);
	}

	public override void TrackBuyComplete(string _name, int _amount = 1, string _where = "") {
		if (!CanLogging()) {
			return;
		}
		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["cid"] = _name;
		// BUY_COMPLETE and USE both add a fixed "success" of "1"; BUY does not.
		_dict ["success"] = "1";
		if (!string.IsNullOrEmpty (_where)) {
			_dict ["where"] = _where;
		}
		_dict ["amount"] = _amount.ToString ();
		Answers.LogCustom("BUY_COMPLETE", _dict);
	}

	public override void TrackUse(string _name, int _amount = 1, string _where = "") {
		if (!CanLogging()) {
			return;
		}
		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["cid"] = _name;
		_dict ["success"] = "1";
		if (!string.IsNullOrEmpty (_where)) {
			_dict ["where"] = _where;
		}
		_dict ["amount"] = _amount.ToString ();
		Answers.LogCustom("USE", _dict);
	}

	public override void TrackPurchasing(string _productId, float _price, string _payload) {
		if (!CanLogging()) {
			return;
		}
		Dictionary<string, object> _dict = new Dictionary<string, object> ();
		_dict ["cid"] = _productId;
		// Price stays a float attribute here. The currency comes from
		// DRequestDefaultParam.CURRENCY for both purchase methods.
		_dict ["price"] = _price;
		_dict ["currency"] = DRequestDefaultParam.CURRENCY;
		_dict ["description"] = _payload;
		Answers.LogCustom("PURCHASING", _dict);
	}

	public override void TrackPurchaseComplete(string _productId, float _price) {
		if (!CanLogging()) {
			return;
		}
		// LogPurchase takes a decimal, so the float price goes through Convert.ToDecimal; success
		// is always reported as true.
		Answers.LogPurchase(System.Convert.ToDecimal(_price), DRequestDefaultParam.CURRENCY, true, _productId, null, null, null);
	}

}
