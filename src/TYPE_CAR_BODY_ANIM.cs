/*
 * Car body animations: a base set numbered 1 to 3, and an extra set from None = 0 whose Count is
 * 7.
 */
using UnityEngine;

public enum TYPE_CAR_BODY_BASE_ANIM // 3
{
    Pause = 1,
    Run   = 2,
    Skill = 3,
}

public enum TYPE_CAR_BODY_EXTRA_ANIM
{
    None   = 0,
    Jump   = 1,
    Jump2  = 2,
    Fly    = 3,
    Crash  = 4,
    Clear  = 5,
    Cry    = 6,
    Count
}
