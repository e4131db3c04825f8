/*
 * Lockable navigation targets, implicitly numbered from Adventure = 0 to RaceGold = 6.
 */
using UnityEngine;

public enum LOCK_NAV
{
    Adventure = 0,
    Home,
    Crazy,
    Race,
    RaceBronze,
    RaceSilver,
    RaceGold,
}
