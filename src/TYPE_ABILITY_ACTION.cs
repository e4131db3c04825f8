/*
 * Ability effect kinds, with none = 0 as the default value.
 */
using UnityEngine;

public enum TYPE_ABILITY_ACTION
{
    none = 0,

    changeParam = 1,
    instantItem = 2,
    convertObsToItem = 3,
    obsIgnore = 4,
    actionPerfect = 5,
}
