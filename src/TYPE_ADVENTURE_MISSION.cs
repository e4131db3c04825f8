/*
 * Adventure mission goals numbered 1 to 5, with none = 0.
 */
using UnityEngine;

public enum TYPE_ADVENTURE_MISSION
{
	none = 0,
	timeTotal = 1,
	coinItem = 2,
	heartRemain = 3,
	feverUse = 4,
	comboMax = 5
}
