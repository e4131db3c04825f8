using System;
using System.Collections.Generic;

/// <summary>
/// Cross-promotion of other apps: the list fetched at title ({"items": [PromotionInfo…]}),
/// whether an app is installed, and which apps were already rewarded (marked, kept in prefs).
/// </summary>
public static class PromotionControl
{
	private static List<PromotionInfo> infos = new List<PromotionInfo>();

	public static bool hasData
	{
		get { return infos.Count > 0; }
	}

	public static void FetchData(string _url, Action<bool> _onComplete)
	{
		RequestUtil.TextJson(_url, (_json) => {
			infos = new List<PromotionInfo>();
			if (_json != null && _json.Has("items"))
			{
				foreach (var item in _json["items"] as List<object>)
					infos.Add(new PromotionInfo(item as Dictionary<string, object>));
			}
			_onComplete(true);
		}, (_error) => _onComplete(false));
	}

	public static PromotionInfo Get(string _appId)
	{
		return infos.Find(e => e.appId == _appId);
	}

	/// <summary>
	/// The apps of one reward kind, in random order if _shuffle.
	/// </summary>
	public static List<PromotionInfo> GetAll(PromotionReward _reward, bool _shuffle = false)
	{
		var list = infos.FindAll(e => e.reward == _reward);
		if (_shuffle)
			list.Shuffle();
		return list;
	}

	public static bool IsInstalled(PromotionInfo _info)
	{
		return AppJumpManager.isInstalledApplication(_info.appId);
	}

	public static bool IsMarked(string _appId)
	{
		return EncryptedPlayerPrefs.GetBool("Promotion." + _appId);
	}

	public static void MarkApp(string _appId)
	{
		EncryptedPlayerPrefs.SetBool("Promotion." + _appId, true);
	}
}
