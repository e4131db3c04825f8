using UnityEngine;

/// <summary>
/// item.csv 의 index와 매칭 시켜놓은 상수입니다. 변경 조심
/// </summary>
public enum TYPE_ITEM
{
    none = 0,

    // special item
    fever = 1,
    shield = 2,
    score2x = 3,
    magnet = 4,
    giant = 5,
    feverGhost = 6,

    randomBooster = 101,
    randomEnergy = 102,

    // base item
    score = 201,
    battery = 202,
    coin = 203,

    scoreBig = 251,
    batteryBig = 252,
    coinBig = 253,

    startBoost = 301,
}
