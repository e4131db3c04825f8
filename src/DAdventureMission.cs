/*
 * Parses one adventure mission from JSON. The sign of type sets isGT and its magnitude picks the
 * mission type, so -3 gives type 3 with isGT false. limit goes into a SafeInt that is read back
 * through the limit property. The reward and the clear flag come from the same dictionary, and
 * type, limit and clear are required keys.
 */
using System.Collections.Generic;

public class DAdventureMission
{
	private SafeInt limitF = new SafeInt();

	public DAdventureMission ()
	{
	}

	public DAdventureMission (Dictionary<string, object> _json)
	{
		UpdateByJson (_json);
	}
	
	public TYPE_ADVENTURE_MISSION type { get; private set; }
	public bool isGT { get; private set; }
	public int limit { get { return limitF.Get (); } }
	public DReward reward { get; private set; }
	public bool isClear { get; private set; }

	public void UpdateByJson (Dictionary<string, object> _json)
	{
		int typeInt = int.Parse (_json["type"].ToString ());
		if (typeInt < 0) {
			isGT = false;
			typeInt = -typeInt;
		} else {
			isGT = true;
		}
		type = (TYPE_ADVENTURE_MISSION)System.Enum.Parse (typeof(TYPE_ADVENTURE_MISSION), typeInt.ToString ());
		limitF.Reset (int.Parse (_json["limit"].ToString ()));
		reward = new DReward (_json);
		isClear = _json["clear"].ToString () == "1";
	}
}
