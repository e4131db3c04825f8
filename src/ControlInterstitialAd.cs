/*
 * Counts game events per ad rule and reports when a count reaches its configured threshold.
 * UpdateRules must run first: it loads the thresholds and the saved counts into two static
 * dictionaries. ClearProgress and IncrProgress do nothing, or return false, until rules exist for
 * a type. Both save the whole count table to EncryptedPlayerPrefs on every change.
 */
using UnityEngine;
using System.Collections.Generic;

public enum TYPE_AD_RULE{
	Lobby = 1,
	GameClear = 2,
	GameFail = 3,

	AdventureClear = 4,
	AdventureFail = 5,

	CrazyClear = 6,
	CrazyFail = 7,

	RaceClear = 8,
	RaceFail = 9,
}

public class InterstitialAdManager {

	static Dictionary<TYPE_AD_RULE, int> adRule = new Dictionary<TYPE_AD_RULE, int>();
	static Dictionary<TYPE_AD_RULE, int> adData = new Dictionary<TYPE_AD_RULE, int>();

	/// <summary>
	/// The rules are pipe-separated "type:threshold" pairs. For example, "2:3|3:5" means GameClear
	/// needs 3 events and GameFail needs 5. A malformed pair throws from int.Parse.
	/// </summary>
	public static void UpdateRules(string _rules){		
		string lastRules = EncryptedPlayerPrefs.GetString("_ADS_RULE_", string.Empty);
		if(lastRules != _rules){
			//초기화 하지 않고 룰이 바뀌는 경우는 없고, 초기화하려는데 데이터가 먼저 들어있어서 변경되는 일이 없었으면 합니다.
			if(!string.IsNullOrEmpty(lastRules)){
				EncryptedPlayerPrefs.SetString("_ADS_DATA_", string.Empty);
			}

			EncryptedPlayerPrefs.SetString("_ADS_RULE_", _rules);
			adRule.Clear();
			adData.Clear();
		}

		// The dictionaries are parsed only while adRule is empty, so repeat calls with unchanged
		// rules keep the in-memory counts.
		if(adRule.IsNullOrEmpty()){
			if(!string.IsNullOrEmpty(_rules)){
				string[] ruleStr = _rules.Split('|');
				for(int i = 0; i < ruleStr.Length; ++i){
					string[] data = ruleStr[i].Split(':');
					adRule[(TYPE_AD_RULE)int.Parse(data[0])] = int.Parse(data[1]);
				}
			}

			string json = EncryptedPlayerPrefs.GetString("_ADS_DATA_", string.Empty);
			if(!string.IsNullOrEmpty(json)){
				Dictionary<string, object> dic = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
				foreach(var item in dic){
					// Enum.Parse accepts either the enum name or its numeric string as the saved
					// key.
					TYPE_AD_RULE type = (TYPE_AD_RULE)System.Enum.Parse(typeof(TYPE_AD_RULE), item.Key.ToString());
					adData[type] = int.Parse(item.Value.ToString());
				}
			}
		}
	}

	public static void ClearProgress(TYPE_AD_RULE _type){
		if(adRule.IsNullOrEmpty()){ return; }
		if(!adRule.Has(_type)){ return; }

		adData[_type] = 0;
		EncryptedPlayerPrefs.SetString("_ADS_DATA_", MiniJSON.Json.Serialize(adData));
	}

	public static bool IncrProgress(TYPE_AD_RULE _type){
		if(adRule.IsNullOrEmpty()){ return false; }
		if(!adRule.Has(_type)){ return false; }

		if(!adData.Has(_type)){ adData[_type] = 0; }
		++adData[_type];
		EncryptedPlayerPrefs.SetString("_ADS_DATA_", MiniJSON.Json.Serialize(adData));

		// The count is not reset on reaching the threshold, so every later call also returns true
		// until ClearProgress sets it to 0.
		return adData[_type] >= adRule[_type];
	}
}
