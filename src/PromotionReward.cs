/*
 * Promotion reward triggers, where None = 0 is also the default value.
 */
using UnityEngine;

public enum PromotionReward
{
	None = 0,
	Click = 1,
	Install = 2
}
