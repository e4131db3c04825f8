/*
 * Particle end actions; deactivateRenderer = 0 is the only member.
 */
using UnityEngine;

public enum TYPE_CTS_END_ACTION_PARTICLE
{
    deactivateRenderer = 0,
}
