using System.Globalization;
using UnityEngine;

/// <summary>
/// One leg of a moving holder's route (map-data token "x,y,z,duration[,delay]"): the holder moves
/// by (x,y,z) in `duration` seconds after waiting `delay`.
/// </summary>
public class MovingBlockParam
{
	public Vector3 move;
	public float duration = 1f;
	public float delay;

	public static MovingBlockParam Decode(string _data)
	{
		string[] v = _data.Split(',');
		MovingBlockParam ret = new MovingBlockParam();
		ret.move = new Vector3(F(v, 0), F(v, 1), F(v, 2));
		if (v.Length > 3) ret.duration = F(v, 3);
		if (v.Length > 4) ret.delay = F(v, 4);
		return ret;
	}

	static float F(string[] _v, int _i)
	{
		return _i < _v.Length ? float.Parse(_v[_i], CultureInfo.InvariantCulture) : 0f;
	}
}
