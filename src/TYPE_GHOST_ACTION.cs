/*
 * Ghost replay actions numbered 1 to 24, covering the game lifecycle, actions, parameters, timed
 * parameters and obstacle hits.
 */
using UnityEngine;

public enum TYPE_GHOST_ACTION
{
    gameInit = 1,
    gameStart = 2,
    gameEnd = 3,
    actJump1 = 4,
    actJumpX = 5,
    actJumpC = 6,
    actJumpP = 7,
    actTurn = 8,
    actPause = 9,
    actTeleport = 10,
    actRevive = 11,
    actAlign = 12,
    paramSpeedEnergy = 13,
    timeParamFever = 14,
    timeParamGiant = 15,
    timeParamSpeedMax = 16,
    timeParamAcc = 17,
    timeParamGravity = 18,
    timeParamJump = 19,
    /// <summary>
    /// The env hit ids form enter and exit pairs for once and stay, numbered 21 to 24.
    /// </summary>
    hitObsDeath = 20,
    hitObsEnvOnceEnter = 21,
    hitObsEnvOnceExit = 22,
    hitObsEnvStayEnter = 23,
    hitObsEnvStayExit = 24,
}
