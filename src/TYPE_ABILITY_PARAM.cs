/// <summary>
/// Ability parameter ids, numbered implicitly in declaration order from magnet = 1.
/// </summary>
public enum TYPE_ABILITY_PARAM
{
    magnet = 1,
    comboSpeed,
    jumpCount,
    obsIgnore,
    actionPenalty,
    actionScale,
    actionPerfect,
    finalScore,

    /// <summary>
    /// Blank lines do not restart the numbering, so energyScore is 9 and the last member,
    /// randomItemFailProb, is 35. An insertion renumbers every later member.
    /// </summary>
    energyScore,
    incrEnergy,
    reviveCount,
    reviveEnergy,

    speed,
    jump,


    comboCancelIgnoreProb,
    incrEnergyStart,
    feverCancelIgnore,


    reviveProb,
    energyScoreIncr,


    incrEnergyStartProb,
    incrCoinGet,
    comboCancelIgnore,


    incrSlopeAcc,
    incrSlopeDec,
    incrFeverTime,
    obsEffect,
    obsCrash,


    incrItemTime,
    incrFeverSpeed,
    incrGravity,


    incrLevelBoosterEnergy,
    incrLevelBoosterFever,
    incrLevelBoosterCombo,

    randomItemResult,
    randomItemFailProb,
}
