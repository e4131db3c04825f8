/*
 * Describes one social platform link of an account: the owning uid, the pt/pid pair and the
 * TYPE_SOCIAL that SocialPlatformManager derives from pt. The JSON constructor requires the pt and
 * pid keys. A missing active key leaves isActive false, and so does the three-argument
 * constructor.
 */
using System.Collections.Generic;

public class DAccountPlatform
{
	public DAccountPlatform (int _uid, string _pt, string _pid)
	{
		uid = _uid;
		pt = _pt;
		pid = _pid;
		socialType = SocialPlatformManager.GetSocialType (pt);
	}

	public DAccountPlatform (int _uid, Dictionary<string, object> _json)
	{
		uid = _uid;
		pt = _json["pt"].ToString ();
		pid = _json["pid"].ToString ();
		isActive = _json.Has ("active") && _json["active"].ToString () == "1";
		socialType = SocialPlatformManager.GetSocialType (pt);
	}

	public int uid { get; private set; }
	public string pt { get; private set; }
	public string pid { get; private set; }
	public bool isActive { get; private set; }
	public TYPE_SOCIAL socialType { get; private set; }

	public override string ToString ()
	{
		return string.Format ("[DAccountPlatform] uid:{0}, socialType:{1}, pt:{2}, pid:{3}, isActive:{4}", uid, socialType, pt, pid, isActive);
	}
}
