/*
 * Game over causes, from exit = 1 to instanceDeath = 6, with none = 0.
 */
using UnityEngine;

public enum TYPE_GAMEOVER
{
    none = 0,
    exit = 1,
    wrongRoad = 2,
    falling = 3,
    emptyEnergy = 4,
    hitWall = 5,
    instanceDeath = 6,
}
