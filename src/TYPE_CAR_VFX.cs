/*
 * Car effect kinds numbered 1 to 3, so zero has no name.
 */
using UnityEngine;

public enum TYPE_CAR_VFX
{
    smoke = 1,
    momentaryShield = 2,
    stun = 3,

}
