/*
 * Holds one account record built from server JSON dictionaries and kept current by repeated
 * UpdateByJson calls, where most fields change only when their key is present. Parse turns a list
 * of such dictionaries into accounts. Each account keeps its linked platforms as DAccountPlatform
 * objects keyed by social type. Equality compares uid alone.
 */
using System.Collections.Generic;

public class DAccount : System.IEquatable<DAccount>
{
	public bool active;
	public int uid;
	public int lastLogin;
	public string status;
	public int expire;
	public float updated;
	public Dictionary<TYPE_SOCIAL, DAccountPlatform> platforms;
	public string pt;
	public string pid;
	public string nick;
	public string face;
	public int stage;
	public int coin;
	public int cube;

	public DAccount (Dictionary<string, object> _json)
	{
		UpdateByJson (_json);
	}

	/**
	 * 계정들의 응답 파싱
	 */
	public static List<DAccount> Parse (List<object> _accounts)
	{
		List<DAccount> accounts = new List<DAccount>();
		foreach (object account in _accounts) {
			accounts.Add (new DAccount(account as Dictionary<string, object>));
		}
		return accounts;
	}

    /// <summary>
    /// True only when uid holds -1; the field stays 0 when the JSON never supplies uid.
    /// </summary>
    public bool isNew
	{
		get { return uid == -1; }
	}

	public bool isConnected
	{
		// && binds tighter than ||, so pt must match a type and pid must match the id from the
		// same DRequestDefaultParam pair.
		get { return pt == DRequestDefaultParam.PF_FRIEND_TYPE && pid == DRequestDefaultParam.PF_FRIEND_ID
			|| pt == DRequestDefaultParam.PF_GAME_TYPE && pid == DRequestDefaultParam.PF_GAME_ID
				|| pt == DRequestDefaultParam.PF_DEVICE_TYPE && pid == DRequestDefaultParam.PF_DEVICE_ID;}
	}

	public TYPE_SOCIAL socialType
	{
		get { return SocialPlatformManager.GetSocialType (pt); }
	}

	public void UpdateByJson (Dictionary<string, object> _json)
	{
		if (_json.Has ("active")) active = _json["active"].ToString () == "1";
		if (_json.Has ("uid")) uid = int.Parse (_json["uid"].ToString ());
		if (_json.Has ("log_t")) lastLogin = int.Parse (_json["log_t"].ToString ());
		if (_json.Has ("status")) status = _json["status"].ToString ();
		
		// del_t is tried first and ban_t only while expire is still zero, so a positive del_t wins
		// over ban_t.
		if (expire == 0 && _json.Has ("del_t")) {
			expire = int.Parse (_json["del_t"].ToString ());
		}
		if (expire == 0 && _json.Has ("ban_t")) {
			expire = int.Parse (_json["ban_t"].ToString ());
			// status was already read from this JSON above, so a P or E sent with the ban keeps
			// its value; any other status becomes B when the ban time is positive.
			if (expire > 0 && status != "P" && status != "E") status = "B";
		}
		if (expire > 0) expire += 3;

		updated = UnityEngine.Time.realtimeSinceStartup;

		if (_json.Has ("pf")) {
			// A present pf list replaces the whole map, and a later entry with the same social
			// type overwrites an earlier one. uid must be parsed before this point because each
			// platform copies it.
			platforms = new Dictionary<TYPE_SOCIAL, DAccountPlatform> ();
			foreach (object pf in _json["pf"] as List<object>) {
				DAccountPlatform platform = new DAccountPlatform (uid, pf as Dictionary<string, object>);
				platforms[platform.socialType] = platform;
			}
		}

		if (_json.Has ("pt")) pt = _json["pt"].ToString ();
		if (_json.Has ("pid")) pid = _json["pid"].ToString ();
		
		if (_json.Has ("nick")) nick = _json["nick"].ToString ();
		if (_json.Has ("face")) face = _json["face"].ToString ();

		if (_json.Has ("stage")) stage = int.Parse (_json["stage"].ToString ());
		if (_json.Has ("coin")) coin = int.Parse (_json["coin"].ToString ());
		if (_json.Has ("cube")) cube = int.Parse (_json["cube"].ToString ());
	}

	public bool Equals (DAccount _other)
	{
		if (_other == null) {
			return false;
		} else {
			return this.uid == _other.uid;
		}
	}

	public override string ToString ()
	{
		return string.Format ("[DAccount] uid:{0}, active:{1}, pt:{2}, pid:{3}, nick:{4}, lastLogin:{5}, status:{6}, expire:{7}", uid, active, pt, pid, nick, lastLogin, status, expire);
	}
}
