/*
 * Tutorial step actions, implicitly numbered from none = 0 to resetJump = 4.
 */
using UnityEngine;

public enum TYPE_GAME_TUTORIAL_ACTION
{
    none = 0,
    clickAction,
    clickFever,
    chargeFever,
    resetJump,

}
