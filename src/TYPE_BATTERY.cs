/*
 * Battery kinds; none is -1, and no member has the value 0.
 */
using UnityEngine;

public enum TYPE_BATTERY
{
	none = -1,
	normal = 1,
	crazy = 2,
	race = 3,
	all = 4
}
