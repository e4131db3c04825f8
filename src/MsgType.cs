/*
 * Message kinds; None is -1, and Count is set to 5, the number of kinds from 0 to 4.
 */
using UnityEngine;

public enum MsgType
{
	None = -1,
    KeyRequest = 0,
    KeyGift = 1,
    WeeklyRaceReward = 2,
    Event = 3,
    Unknown = 4,
	Count = 5
}
