/*
 * Ability owners, car, pet or all, with none = 0.
 */
using UnityEngine;


public enum TYPE_ABILITY_OWNER
{
    none = 0,

    car = 1,
    pet = 2,
    all = 3,
}
