/*
 * Push settings for day and night, each with a deny variant; None is -1.
 */
using UnityEngine;

public enum PushType
{
	None = -1,
	Push = 0,
	PushDeny = 1,
	PushNight = 2,
	PushNightDeny = 3
}
