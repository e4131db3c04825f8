/*
 * Camera targets: actor = 0, the default, or boss = 1.
 */
using UnityEngine;

public enum TYPE_CAMERA_TARGET
{
    actor = 0,
    boss,
}
