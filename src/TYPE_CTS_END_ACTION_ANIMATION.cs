/*
 * Animation end actions; playNext = 0 is the only member.
 */
using UnityEngine;

public enum TYPE_CTS_END_ACTION_ANIMATION
{
    playNext = 0,
}
