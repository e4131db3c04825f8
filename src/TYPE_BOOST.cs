using UnityEngine;

/// <summary>
/// 게임 주사위 type
/// </summary>
public enum TYPE_BOOST
{
	Booster1 = 21,
	Booster2 = 22,
	Booster3 = 23,
	None = -1
}
