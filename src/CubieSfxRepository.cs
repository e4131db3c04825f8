/*
 * Supplies sound effect prefabs for each SoundType with a per-type chance of playing. InitAllPool
 * registers every serialized CubieSfxInfo under its SoundType cast to int, filling two tables that
 * share that key: soundRates holds the play chance and soundPrefabList holds the pool array built
 * by InitPool. GetSoundPrefab rolls against the stored chance first and defers to the base lookup
 * only when the roll passes, so callers must handle a null result even for registered types.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CubieSfxRepository : SoundRepositoryBase 
{
    #region Inner Class
    /// <summary>
    /// Inspector-edited entry: the prefab variants for one sound and the percent chance, from 0 to
    /// 100, that a request for it yields a prefab.
    /// </summary>
    [Serializable]
    private class CubieSfxInfo
    {
        public GameObject[] sfxList;
        /// <summary>
        /// Compared against a roll in 0 to 100, so the default of 100 means every request passes.
        /// </summary>
        public float playRate = 100.0f;
    }
    #endregion

    #region Private Properties
    // Private Properties
    [SerializeField]    private CubieSfxInfo jump;
    [SerializeField]    private CubieSfxInfo doubleJump;
    [SerializeField]    private CubieSfxInfo feverStart;
    [SerializeField]    private CubieSfxInfo teleport;
    [SerializeField]    private CubieSfxInfo obstacleHit;
    [SerializeField]    private CubieSfxInfo breakableHit;
    [SerializeField]    private CubieSfxInfo stageClear;
    [SerializeField]    private CubieSfxInfo stageFailOilEmpty;
    [SerializeField]    private CubieSfxInfo stageFailFall;
    [SerializeField]    private CubieSfxInfo stageFailCrash;
    [SerializeField]    private CubieSfxInfo checkPoint;
    [SerializeField]    private CubieSfxInfo signBest;
    [SerializeField]    private CubieSfxInfo signNormal;
    [SerializeField]    private CubieSfxInfo signBad;
    [SerializeField]    private CubieSfxInfo signJump;
    [SerializeField]    private CubieSfxInfo gettingCoin;
    [SerializeField]    private CubieSfxInfo gettingScoreItem;
    [SerializeField]    private CubieSfxInfo gettingFieldItem;
    [SerializeField]    private CubieSfxInfo outOfGas;
    [SerializeField]    private CubieSfxInfo gettingMissionItem;
    [SerializeField]    private CubieSfxInfo checkPointApper;
    [SerializeField]    private CubieSfxInfo scenePortal;
    
    [SerializeField]    private CubieSfxInfo footStep;
    [SerializeField]    private CubieSfxInfo footStep_Left;
    [SerializeField]    private CubieSfxInfo footStep_Right;
    [SerializeField]    private CubieSfxInfo footStep_Left_Giant;
    [SerializeField]    private CubieSfxInfo footStep_Right_Giant;

    [SerializeField]    private CubieSfxInfo footStep_Desert;
    [SerializeField]    private CubieSfxInfo footStep_Gravel;
    [SerializeField]    private CubieSfxInfo footStep_Snow;
    [SerializeField]    private CubieSfxInfo footStep_Water;

    [SerializeField]    private CubieSfxInfo pause;

    /// <summary>
    /// Keyed by the integer value of SoundType, the same key AddSound uses for soundPrefabList.
    /// </summary>
    private Dictionary< int, float > soundRates = new Dictionary<int, float>();
    #endregion

    public override GameObject GetSoundPrefab(SoundType _soundType)
    {
        int poolIndex = (int)_soundType;
        // Unity's float Random.Range includes both ends, so the roll can be exactly 0 or exactly
        // 100.
        float rate = UnityEngine.Random.Range(0.0f, 100.0f);
        // An unregistered type returns null. Example: playRate 30 and roll 45.2 gives 30 < 45.2,
        // so null; roll 12.0 passes. With playRate 100 the test never fails; with 0 it passes only
        // on a roll of exactly 0.
        if( false == soundRates.ContainsKey(poolIndex) || soundRates[poolIndex] < rate )
        {
            return null;
        }
        return base.GetSoundPrefab(_soundType);
    }

    protected override void InitAllPool()
    {
        // The prefab table is replaced here before the registrations below, which all write into
        // it.
        soundPrefabList = new Dictionary<int, GameObject[]>();

        AddSound(SoundType.Jump, jump, JUMP_SIZE);
        AddSound(SoundType.DoubleJump, doubleJump, DOUBLE_JUMP_SIZE);
        AddSound(SoundType.FeverStart, feverStart, FEVER_START_SIZE);
        AddSound(SoundType.Teleport, teleport, TELEPORT_SIZE);
        AddSound(SoundType.ObstacleHit, obstacleHit, OBSTACLE_HIT_SIZE);
        AddSound(SoundType.BreakableHit, breakableHit, BREAKABLE_HIT_SIZE);
        AddSound(SoundType.StageClear, stageClear, STAGE_CLEAR_SIZE);
        AddSound(SoundType.StageFailOilEmpty, stageFailOilEmpty, STAGE_FAIL_OIL_EMPTY_SIZE);
        AddSound(SoundType.StageFailFall, stageFailFall, STAGE_FAIL_FALL_SIZE);
        AddSound(SoundType.StageFailCrash, stageFailCrash, STAGE_FAIL_CRASH_SIZE);
        AddSound(SoundType.CheckPoint, checkPoint, CHECK_POINT_SIZE);
        AddSound(SoundType.SignBest, signBest, SIGN_BEST_SIZE);
        AddSound(SoundType.SignNormal, signNormal, SIGN_NORMAL_SIZE);
        AddSound(SoundType.SignBad, signBad, SIGN_BAD_SIZE);
        AddSound(SoundType.SignJump, signJump, SIGN_JUMP_SIZE);
        AddSound(SoundType.GettingCoin, gettingCoin, GETTING_COIN_SIZE);
        AddSound(SoundType.GettingScoreItem, gettingScoreItem, GETTING_SCORE_ITEM_SIZE);
        AddSound(SoundType.GettingFieldItem, gettingFieldItem, GETTING_FIELD_ITEM_SIZE);
        AddSound(SoundType.OutOfGas, outOfGas, OUT_OF_GAS_SIZE);
        AddSound(SoundType.GettingMissionItem, gettingMissionItem, GETTING_MISSION_ITEM_SIZE);
        AddSound(SoundType.CheckPointApper, checkPointApper, CHECK_POINT_APPER_SIZE);
        AddSound(SoundType.ScenePortal, scenePortal, SCENE_PORTAL_SIZE);
        // All five general footstep variants share FOOT_STEP_SIZE, while each ground type below
        // has its own size.
        AddSound(SoundType.FootStep, footStep, FOOT_STEP_SIZE);
        AddSound(SoundType.FootStep_L, footStep_Left, FOOT_STEP_SIZE);
        AddSound(SoundType.FootStep_R, footStep_Right, FOOT_STEP_SIZE);
        AddSound(SoundType.FootStep_L_Giant, footStep_Left_Giant, FOOT_STEP_SIZE);
        AddSound(SoundType.FootStep_R_Giant, footStep_Right_Giant, FOOT_STEP_SIZE);
        AddSound(SoundType.FootStep_Desert, footStep_Desert, FOOT_STEP_DESERT_SIZE);
        AddSound(SoundType.FootStep_Gravel, footStep_Gravel, FOOT_STEP_GRAVEL_SIZE);
        AddSound(SoundType.FootStep_Snow, footStep_Snow, FOOT_STEP_SNOW_SIZE);
        AddSound(SoundType.FootStep_Water, footStep_Water, FOOT_STEP_WATER_SIZE);

        AddSound(SoundType.Pause, pause, PAUSE_SIZE);
    }

    private void AddSound(SoundType _soundType, CubieSfxInfo _soundInfo, int _poolSize)
    {
        int poolIndex = (int)_soundType;
        // Dictionary.Add throws on a key already present, so each SoundType can be registered only
        // once in these tables.
        soundRates.Add( poolIndex, _soundInfo.playRate );
        soundPrefabList.Add(poolIndex, InitPool(_soundInfo.sfxList, _poolSize));
    }
}
