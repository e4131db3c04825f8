/*
 * Extends DReward parsing: Init also reads the order number and sets earned when the get key holds
 * "1".
 */
using System.Collections.Generic;

public class DAttend : DReward
{
	public int order;
	public bool earned;

	public DAttend (Dictionary<string, object> _json) : base (_json)
	{
	}

	public override void Init (Dictionary<string, object> _json)
	{
		base.Init (_json);
		order = int.Parse (_json["order"].ToString ());
		earned = _json["get"].ToString () == "1";
	}
}
