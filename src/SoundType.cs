/*
 * Sound ids grouped by use: car, in-game events, signs, items, footsteps, obstacles, lobby and
 * popups. A member without a value takes the previous value plus one, so the block after Jump runs
 * on from 0. The obstacle groups restart at fixed bases of 1000, 1100 and 2000. From LobbyRotation
 * onward, every member sets its number explicitly.
 */
using UnityEngine;

public enum SoundType
{
    /// <summary>
    /// None is -1, so a default-initialised SoundType equals Jump, not None.
    /// </summary>
    None = -1,

    /* Car */
    Jump = 0,
    /// <summary>
    /// Adding or removing a member anywhere in this implicit block shifts every later value up to
    /// BossIdle.
    /// </summary>
    DoubleJump,
    
    NitroStart,
    FeverStart,
    FeverHit,
    Teleport,

    /* Ingame event */
    ObstacleHit,
    BreakableHit,
    StageClear,
    StageFailOilEmpty,
    StageFailFall,
    StageFailCrash,
    CheckPoint,
    CheckPointLeftOn,
    CheckPointRightOn,

    /* Sign */
    SignBest,
    SignBestNotFirst,
    SignBad,
    SignBadNotFirst,
    SignNormal,
    SignNormalNotFirst,
    SignJump,
    SignPause,

    /* Item */
    GettingCoin,
    GettingBigCoin,
    GettingScoreItem,
    GettingHeart,
    GettingBigScoreItem,
    GettingFieldItem,
    GettingMagnet,
    GettingScore2X,
    GettingGiant,
    GettingShield,

    OutOfGas,
    GettingMissionItem,


    CheckPointApper,
    ScenePortal,

    FootStep,
    FootStep_L,
    FootStep_R,

    FootStep_L_Giant,
    FootStep_R_Giant,

    FootStep_Desert,
    FootStep_Gravel,
    FootStep_Snow,
    FootStep_Water,

    Pause,

    SignResult,
    SignResultFanfare,

    StartFlyingByObstacle,
    EnergyOneRemain,

    UsingShield,
    UsingGiant,
    UsingScore2x,
    UsingMagnet,
    UsingFever,


    IgnoreObstacle,
    ObstacleToItem,


    /* Obstacle */
    BossIdle = 1000,
    BossAttackReady,
    BossAttack,
    BossCrash,
    BossDead,

    /// <summary>
    /// The press sounds take 1100 and 1101.
    /// </summary>
    ObstaclePress_Default = 1100,
    ObstaclePress_Car,

    /// <summary>
    /// This group runs from 2000 to 2012, ending just below LobbyRotation's explicit 2013, so
    /// adding one member here would give two names the same value.
    /// </summary>
    ObstacleSpikePoleMoving = 2000,
    ObstacleCannon,
    ObstaclePressS,
    ObstaclePressL,
    ObstacleSpikePollRoll,
    ObstacleSnowBroken,
    ObstacleGearOpen,
    ObstacleFireBall,
    ObstacleSwingS,
    ObstacleSwingL,
    ObstacleCubeMove,
    ObstacleWaterUp,
    ObstacleLighting,

    LobbyRotation = 2013,
    ObjectButton = 2014,
    LobbyAdvStageSelection = 2015,
    HitSpinArrow = 2016,

    PopupOpen = 2017,
    PopupClose = 2018,
    GetKey = 2019,
    PopupDrop = 2020,
    PopupReward = 2021,
    CashUse = 2022,
    Move = 2023,
    GetCubistal = 2024,
    ItemInfoOpen = 2025,
    ItemInfoClose = 2026,
	AndroidBackButton = 2027,
    ChangeChapterFocus = 2028,
    TutorialClick = 2029,
}
