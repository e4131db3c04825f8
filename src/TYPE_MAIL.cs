/*
 * Mail kinds, with messages numbered 1 to 4 and gifts 5 to 8; each group has a battery and a cube
 * variant.
 */
using UnityEngine;

/// <summary>
/// Cubie 메일 유형.
/// </summary>
public enum TYPE_MAIL
{
    none = 0,
    messageNotice = 1,
    messageEvent = 2,
    messageUserBattery = 3,
    messageUserCube = 4,
    giftReward = 5,
    giftEvent = 6,
    giftUserBattery = 7,
    giftUserCube = 8,
}
