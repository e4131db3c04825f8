/*
 * Screen block styles, implicitly numbered from normal = 0 to tutorial = 5.
 */
using UnityEngine;

public enum TYPE_BLOCK_SCREEN
{
    normal = 0,
    panel,
    udw,
    game,
    black,
    tutorial
}
