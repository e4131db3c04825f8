/*
 * Tutorial positions numbered implicitly from none = 0: a three by three screen grid, then tab
 * targets, ending at focusCenter = 16.
 */
using UnityEngine;

public enum TYPE_GAME_TUTORIAL_POS
{
    none = 0,
    bottomRight,
    bottomCenter,
    bottomLeft,
    middleRight,
    middleCenter,
    middleLeft,
    topRight,
    topCenter,
    topLeft,
    tabPad,
    tabJumpObs,
    tabJump01,
    tabJump02,
    tabJump03,
    tabFever,
    focusCenter,
}
