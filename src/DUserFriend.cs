using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A friend of the social platform: a game user (from the server) or a platform friend to invite,
/// with the key-sending state.
/// </summary>
public class DUserFriend : DUser
{
	public bool batterySendable;
	public bool enabledNotification;
	public bool invited;

	private int sendRemain;
	private float updated;

	public DUserFriend(string _uid) : base(_uid) { }

	/// <summary>
	/// Seconds until a key can be sent to this friend again.
	/// </summary>
	public float batterySendRemain
	{
		get { return Mathf.Max(0f, sendRemain - (Time.realtimeSinceStartup - updated)); }
	}

	public override void UpdateByJson(Dictionary<string, object> _json)
	{
		base.UpdateByJson(_json);
		batterySendable = GetBool(_json, "batterySendable", batterySendable);
		enabledNotification = GetBool(_json, "enabledNotification", enabledNotification);
		invited = GetBool(_json, "invited", invited);

		if (_json.Has("batterySendRemain"))
		{
			sendRemain = int.Parse(_json["batterySendRemain"].ToString());
			updated = Time.realtimeSinceStartup;
		}
	}
}
