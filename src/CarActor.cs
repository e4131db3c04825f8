/*
 * Drives the player's car through loading, the start sequence, the race, death and revival. Update
 * runs whichever routine is stored in Update_Internal: nothing until OnParamInit assigns
 * Update_BeforeStart, which then swaps itself for Update_InGame once Game.isReady. Init starts a
 * coroutine that checks for game over every 0.1 s once the in-game phase begins, and calls
 * ProcDead on a game-over condition. ProcDead tries a battery revive, then (outside race mode) an
 * item revive or a buy popup. ProcRollback finishes a popup-driven death either way. In race mode
 * a GhostRecorder logs setup, parameter changes, revives and the finish whenever canRecordGhost
 * allows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarActor : CarActionRecevier
{
    /// <summary>
    /// Starts as a no-op so Update does nothing until OnParamInit installs Update_BeforeStart.
    /// </summary>
    protected System.Action Update_Internal = () => { };
    [System.NonSerialized]
    public bool blockTouch;

    /// <summary>
    /// Set once when the in-game phase begins. Until then the game-over coroutine only polls this
    /// flag.
    /// </summary>
    bool startCheckingGameOver;
    /// <summary>
    /// Remembered by ProcDead so that ProcRollback can finish the same death when no revive is
    /// bought.
    /// </summary>
    TYPE_GAMEOVER gameoverTypeCache;

    /// <summary>
    /// Captured in Init and written as the gameInit and gameStart ghost actions once StartRace has
    /// started the recorder.
    /// </summary>
    string raceInitData = string.Empty;
    string raceStartData = string.Empty;

    /// <summary>
    /// The pet is spawned as its own object in OnParamInit, so it is destroyed here as well.
    /// </summary>
    public void Destroy()
    {
        GameObject.Destroy(gameObject);
        if (ctlPet != null)
            GameObject.Destroy(ctlPet.gameObject);
    }

    public override void Init(GameModeBase _ctlGame, Transform _start, DUser _info)
    {
        base.Init(_ctlGame, _start, _info);

        G.ED.AddEventListener<EFeverEvent>(CubieEventType.FEVER_START, OnEvent_ActionFever);
        G.ED.AddEventListener<EFeverEvent>(CubieEventType.FEVER_END, OnEvent_ActionFever);
        G.ED.AddEventListener<EBatteryEvent>(CubieEventType.BATTERY_DAMAGE, OnEvent_BatteryDecr);

        G.ED.AddEventListener<EParamEvent>(CubieEventType.PARAM_START, OnEvent_ParamChange);
        G.ED.AddEventListener<EParamEvent>(CubieEventType.PARAM_END, OnEvent_ParamChange);

        // Unity's object test: with no start transform the car keeps its current placement.
        if (startTransform)
        {
            compTransform.rotation = startTransform.rotation;
            compTransform.position = startTransform.position;
        }

        ctlLogger = new ActionLogger();

        ctlParam.InitActor();

        if (_ctlGame.mode == TYPE_GAME_MODE.race)
        {
            // The recorder exists only in race mode. Code outside race mode relies on
            // canRecordGhost or a null check before using it.
            ghostRec = new GhostRecorder(ctlGame.mgrLap);

            if (canRecordGhost)
            {
                // The init data is the car id, pet id and map hash joined by '|'. The start data
                // is a snapshot of ctlParam taken now, before the race begins.
                raceInitData = string.Format("{0}|{1}|{2}", G.ME.car.mid, G.ME.pet.mid, Game.map.hash);
                raceStartData = ctlParam.ToString();
            }
        }

        // Started now, but it idles until StartCheckingGameOver is called from Update_BeforeStart.
        StartCoroutine(CheckGameOver_Coroutine());
    }

    public override void OnParamInit()
    {
        // The movement direction index is derived from the car's current rotation.
        ctlParam.move.SetDirIdx(compTransform.rotation.ToDirIndex(), this.pos, bodyBounds);

        // Free drive spawns no pet, which leaves ctlPet null. Every later pet access checks for
        // that.
        if (Game.gameMode != TYPE_GAME_MODE.freeDrive)
        {
            GameObject ret = ResourceUtil.CreateGameObject(null, PrefabUtil.GetPetModel(G.ME.petMid, TYPE_CP_MODEL.actor), AssetBundleSettings.instance.GetPetBundleName(G.ME.petMid));
            ret.transform.position = compTransform.position;
            ret.transform.rotation = compTransform.rotation;
            ret.name = "Pet";

            ctlPet = ret.GetComponent<PetControl>();
            ctlPet.Init(this, false);
        }

        gfxBalloon = ResourceUtil.CreateGameObject(compTransform, "GameKit/Effect/P_VFX_Car_BalloonStuck");
        gfxBalloon.transform.localPosition = Vector3.zero;

        // Raises the stuck-balloon effect to the body's center height. It stays hidden until a
        // forward hit shows it.
        gfxBalloon.transform.SetLocalPositionY(bodyBounds.centerY);

        HideBalloon();

        mgrAbility.ExecuteChangeParam();

        // The track's item colliders are rescaled only when the setting differs from 1.
        if (ctlParam.setting.colliderScale != 1.0f)
            ctlGame.mgrTrack.SetItemColliderScale(ctlParam.setting.colliderScale);

        // Runs after the abilities have changed the parameters.
        ctlParam.setting.CalcSkillEffect(ctlParam);

        gameObject.AddComponent<UnBeatableStateActor>().Init();

        this.isLoaded = true;

        // The model, shadow and pet stay hidden and the car is parked far below the track until
        // the start door syncs.
        NGUITools.SetActive(this.modelTransform.gameObject, false);
        SetShadowActive(false);
        if (ctlPet != null)
            NGUITools.SetActive(ctlPet.gameObject, false);

        compTransform.position = new Vector3(0.0f, -999.0f, 0.0f);

        G.ED.DispatchEvent<EGameEvent>(EventCreator.CarInitEvent(this));

        Update_Internal = Update_BeforeStart;
    }

    public override void StartRace(string _roadPath, TYPE_GAME_MODE _gameMode)
    {
        base.StartRace(_roadPath, _gameMode);

        ctlParam.effect.ApplyWeatherEffect();

        // Null is passed here just as at a lap end.
        ctlGame.mgrTrack.TouchCheckPoint(null);

        // The revive point is one direction step ahead of the start: the start position plus the
        // DIRECTIONS entry for the start's direction index.
        ctlParam.SetReviveData(startTransform.position + Constants.DIRECTIONS[startTransform.rotation.ToDirIndex()], startTransform.rotation, roadPathChecker.pathIdx);

        if (_gameMode == TYPE_GAME_MODE.race)
        {
            // The recorder runs in every race, but setup actions are written only when recording
            // is allowed.
            ghostRec.Start();

            if (canRecordGhost)
            {
                ghostRec.AddAction(TYPE_GHOST_ACTION.gameInit, raceInitData);
                ghostRec.AddAction(TYPE_GHOST_ACTION.gameStart, raceStartData);
            }
        }
    }

    public PetControl GetPet()
    {
        return ctlPet;
    }


    #region Unity Event

    void Update()
    {
        Update_Internal();
    }

    protected override void Awake()
    {
        base.Awake();
        // Marks this car as the player's. The forward-hit checks show the balloon only for the
        // actor.
        isActor = true;
    }

    /// <summary>
    /// Runs each frame until Game.isReady, once the stage has loaded. Until then it reveals the
    /// model, shadow and pet when the start door first syncs, and keeps the car and pet placed at
    /// the door.
    /// </summary>
    protected void Update_BeforeStart()
    {
        if (!ctlGame.isStageLoaded)
            return;

        if (Game.isReady)
        {
            Update_Internal = Update_InGame;
            // Runs the in-game routine once in this same frame, then starts the status and
            // game-over checks and hands over camera and control.
            Update_Internal();

            StartCheckStatus();
            StartCheckingGameOver();

            ctlGame.SetCameraFollowTarget(compTransform);

            controlable = true;

            return;
        }

        if (ctlGame.mgrTrack.startDoor.sync && !NGUITools.GetActive(modelTransform.gameObject))
        {
            NGUITools.SetActive(modelTransform.gameObject, true);
            SetShadowActive(true);
            if (ctlPet != null)
                NGUITools.SetActive(ctlPet.gameObject, true);
        }

        if (ctlPet != null)
            ctlGame.mgrTrack.startDoor.SyncPosition(compTransform, ctlPet.compTransform);
        else
            ctlGame.mgrTrack.startDoor.SyncPosition(compTransform, null);
    }

    protected void Update_InGame()
    {
        if (cancelUpdate)
            return;

        mgrAbility.Update();
        mgrAction.Check();

        // carMovedDistance is zeroed and then set to how far the car moved this frame. During a
        // teleport, movement, hit and balloon updates are skipped, but the distance is still
        // measured from the position before UpdateParams.
        Vector3 lastPos = compTransform.position;

        Game.carMovedDistance = 0f;

        UpdateParams();

        if (ctlParam.teleport.active)
        {
            Game.carMovedDistance = Vector3.Distance(lastPos, compTransform.position);
            return;
        }

        UpdateMovement();
        Game.carMovedDistance = Vector3.Distance(lastPos, compTransform.position);

        hitStatus.Update();

        CheckHideBalloon();
    }
    #endregion

    /// <summary>
    /// Falling is checked before empty energy. Empty energy needs both zero energy and zero speed.
    /// A forward hit shows the balloon and the tutorial sign but does not end the game.
    /// </summary>
    protected TYPE_GAMEOVER CheckGameOver()
    {
        if (ctlGame.mgrTrack.IsFalling(compTransform))
            return TYPE_GAMEOVER.falling;

        if (ctlParam.energy.remains == 0 && ctlParam.move.speedPercent == 0.0f)
            return TYPE_GAMEOVER.emptyEnergy;

        if (hitStatus.IsHitForward())
        {
            if (isActor)
                ShowBalloon();

            ctlGame.mgrTrack.SetActiveTutorialSign();
        }

        return TYPE_GAMEOVER.none;
    }

    public override void UseAbility()
    {
        mgrAbility.ExecuteActive();
    }

    public void FireGun(int _type, bool _fromCar)
    {
        // Fires from the car when asked to or when there is no pet. From the car the height is
        // half the body height above its position, and from the pet it is 0.18 above. The
        // projectile faces the current move direction and gets speed offset feverSpeedMax + 1.
        Transform pivot = null;
        float pivotY = 0f;
        float speedOffset = ctlParam.setting.feverSpeedMax + 1f;

        if (_fromCar || ctlPet == null)
        {
            pivot = compTransform;
            pivotY = pivot.position.y + bodyBounds.halfHeight;
        }
        else
        {
            pivot = ctlPet.compTransform;
            pivotY = pivot.position.y + 0.18f;
        }

        if (pivot != null)
        {
            GameObject newBulletObj = ResourceUtil.CreateGameObject(PrefabUtil.GetBullet(_type));

            newBulletObj.transform.position = pivot.position;
            newBulletObj.transform.rotation = Constants.ROTATIONS[ctlParam.move.dirIdx];

            BulletControl newBullet = newBulletObj.GetComponent<BulletControl>();
            newBullet.Init(pivotY, speedOffset);
        }
    }

    public void FireMissile(int _type, bool _fromCar, float _dist)
    {
        // Uses the same pivot, height and speed rules as FireGun, but with a missile prefab.
        Transform pivot = null;
        float pivotY = 0f;
        float speedOffset = ctlParam.setting.feverSpeedMax + 1f;

        if (_fromCar || ctlPet == null)
        {
            pivot = compTransform;
            pivotY = pivot.position.y + bodyBounds.halfHeight;
        }
        else
        {
            pivot = ctlPet.compTransform;
            pivotY = pivot.position.y + 0.18f;
        }

        if (pivot != null)
        {
            GameObject newShotObj = ResourceUtil.CreateGameObject(PrefabUtil.GetMissile(_type));

            newShotObj.transform.position = pivot.position;
            newShotObj.transform.rotation = Constants.ROTATIONS[ctlParam.move.dirIdx];

            MissileControl shot = newShotObj.GetComponent<MissileControl>();
            shot.Init(pivotY, speedOffset);
        }
    }

    #region ACTION_EVENT

    protected void OnEvent_BatteryDecr(EBatteryEvent _e)
    {
        // Any battery damage breaks the combo, including the battery revive's own cost, which is
        // sent as a damage event.
        ctlParam.combo.Reset();
    }

    protected void OnEvent_ActionFever(EFeverEvent _e)
    {
        switch (_e.type)
        {
            case CubieEventType.FEVER_START:
                AddGfxTrail_Fever(_e.duration);
                bodyAnim.PlaySkill();
                break;
            case CubieEventType.FEVER_END:
                bodyAnim.StopSkill();
                // When fever ends, a one-unit momentary shield is granted.
                ctlParam.status.SetMomentaryShield(1f);
                break;
        }
    }

    void OnEvent_ParamChange(EParamEvent _e)
    {
        // The giant shadow is resized whether or not recording is on. The ghost logging below runs
        // only when recording is allowed.
        if (_e.paramName == "giant")
        {
            if (_e.type == CubieEventType.PARAM_START)
                SetShadowSize_Giant();
            else
                SetShadowSize_Origin();
        }

        if (!canRecordGhost)
            return;

        // Each timed parameter records "1" at its start and "0" plus the elapsed time at its end.
        // speedMax, acc, gravity and jumpCountMax also record the current setting value on both
        // sides. For example, speedMax records "1|value" at the start and "0|value|elapsed" at the
        // end.
        switch (_e.paramName)
        {
            case "fever":
                if (_e.type == CubieEventType.PARAM_START)
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamFever, compTransform.position, "1");
                else
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamFever, compTransform.position,
                        string.Format("{0}|{1}", "0", ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.timeParamFever)));
                break;
            case "giant":
                if (_e.type == CubieEventType.PARAM_START)
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamGiant, compTransform.position, "1");
                else
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamGiant, compTransform.position,
                        string.Format("{0}|{1}", "0", ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.timeParamGiant)));
                break;
            case "speedMax":
                if (_e.type == CubieEventType.PARAM_START)
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamSpeedMax, compTransform.position, string.Format("{0}|{1}", "1", ctlParam.setting.speedMax));
                else
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamSpeedMax, compTransform.position,
                        string.Format("{0}|{1}|{2}", "0", ctlParam.setting.speedMax, ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.timeParamSpeedMax)));
                break;
            case "acc":
                if (_e.type == CubieEventType.PARAM_START)
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamAcc, compTransform.position, string.Format("{0}|{1}", "1", ctlParam.setting.acc));
                else
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamAcc, compTransform.position,
                        string.Format("{0}|{1}|{2}", "0", ctlParam.setting.acc, ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.timeParamAcc)));
                break;
            case "gravity":
                if (_e.type == CubieEventType.PARAM_START)
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamGravity, compTransform.position, string.Format("{0}|{1}", "1", ctlParam.setting.gravity));
                else
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamGravity, compTransform.position,
                        string.Format("{0}|{1}|{2}", "0", ctlParam.setting.gravity, ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.timeParamGravity)));
                break;
            case "jumpCountMax":
                if (_e.type == CubieEventType.PARAM_START)
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamJump, compTransform.position, string.Format("{0}|{1}", "1", ctlParam.setting.jumpCountMax));
                else
                    ghostRec.AddAction(TYPE_GHOST_ACTION.timeParamJump, compTransform.position,
                        string.Format("{0}|{1}|{2}", "0", ctlParam.setting.jumpCountMax, ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.timeParamJump)));
                break;
        }
    }

    /// <summary>
    /// A revive costs 2 energy and needs at least 2. The cost is paid before checking that energy
    /// remains. With 3 energy, 1 is left and the car revives. With exactly 2, the energy is spent,
    /// false is returned and death proceeds.
    /// </summary>
    bool CheckBatteryRevive(TYPE_GAMEOVER _type)
    {
        int needBattery = 2;

        if (ctlParam.energy.remains >= needBattery)
        {
            ctlParam.energy.Incr(-needBattery);

            G.ED.DispatchEvent<EBatteryEvent>(EventCreator.BatteryDamageEvent(needBattery));

            if (ctlParam.energy.remains > 0)
            {
                ExplosionAndRevive();

                G.ED.DispatchEvent<EGameEvent>(EventCreator.GameOverFxEvent(compTransform.position, _type));

                Game.isPaused = true;

                G.ED.DispatchEvent<EGameEvent>(EventCreator.BatteryReviveEvent(compTransform.position));

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An owned revive is used at once. Otherwise, if one can be bought, the game is paused, the
    /// car is marked dead and the confirm popup opens. True is returned in both cases so ProcDead
    /// stops, and ProcRollback later clears that pause and isDead.
    /// </summary>
    bool CheckItemRevive()
    {
        if (ctlParam.revive.available)
        {
            ExplosionAndRevive();

            ctlParam.revive.Use();

            G.ED.DispatchEvent<EGameEvent>(EventCreator.ReviveEvent(compTransform.position));

            Revive(TYPE_REVIVE.item);

            return true;
        }
        else if (ctlParam.revive.canBuy)
        {
            Game.isPaused = true;
            isDead = true;

            PopupControl.OpenPopup(TYPE_POPUP.gameRollbackConfirm, gameObject);

            return true;
        }

        return false;
    }

    /// <summary>
    /// The cleanup before the revive checks runs on every call, including the repeat call from
    /// ProcRollback. none and exit never try a revive. Race mode allows only the battery revive,
    /// while other modes try battery first and then item.
    /// </summary>
    public override void ProcDead(TYPE_GAMEOVER _type)
    {
        gameoverTypeCache = _type;

        ctlLogger.AddActionDead(pos, _type);

        helper.RemoveMovingFloor(compTransform);

        HideBalloon();

        if (gfxTrailType == TYPE_ITEM.shield) DestroyShield();

        RemoveGfxTrail(TYPE_ITEM.none);

        mgrAction.Clear();
        mgrAbility.CancelActive();

        ctlParam.fever.Reset();

        if (Game.gameMode == TYPE_GAME_MODE.race)
        {
            if (_type != TYPE_GAMEOVER.none && _type != TYPE_GAMEOVER.exit)
            {
                if (CheckBatteryRevive(_type))
                    return;
            }
        }
        else
        {
            if (_type != TYPE_GAMEOVER.none && _type != TYPE_GAMEOVER.exit)
            {
                if (CheckBatteryRevive(_type))
                    return;

                if (CheckItemRevive())
                    return;
            }
        }

        // Reached only when no revive took over: the base death runs and then the game-over event
        // is sent.
        base.ProcDead(_type);

        G.ED.DispatchEvent<EGameEvent>(EventCreator.GameOverEvent(compTransform.position, _type));
    }

    public void ProcRollback(TYPE_REVIVE _reviveType)
    {
        Game.isPaused = false;

        // Buy is called even with none. With none, the death is re-run with the cached type, so
        // the revive checks run again.
        ctlParam.revive.Buy(_reviveType);

        if (_reviveType != TYPE_REVIVE.none)
        {
            isDead = false;

            G.ED.DispatchEvent<EGameEvent>(EventCreator.BatteryReviveShowEvent(ctlParam.revive.lastPosition));
            G.ED.DispatchEvent<EGameEvent>(EventCreator.ReviveEvent(compTransform.position));

            Revive(_reviveType);
        }
        else
        {
            ProcDead(gameoverTypeCache);
        }
    }

    /// <summary>
    /// The ghost revive action is written whenever a recorder exists, without checking
    /// canRecordGhost. Money and watch revives are flagged "Y" in the results, and every revive
    /// ends with a one-unit momentary shield.
    /// </summary>
    public void Revive(TYPE_REVIVE _reviveType)
    {
        Show();

        modelTransform.localRotation = Quaternion.identity;
        modelTransform.SetLocalPositionY(0.0f);

        if (ghostRec != null)
            ghostRec.AddAction(TYPE_GHOST_ACTION.actRevive, compTransform.position, string.Format("{0}", ctlParam.revive.ToString()));

        ctlParam.Revive(compTransform, _reviveType);

        ctlLogger.AddActionRevive(pos, _reviveType);

        if (_reviveType == TYPE_REVIVE.money)
            Game.result.reviveMoney = "Y";

        if (_reviveType == TYPE_REVIVE.watch)
            Game.result.reviveWatch = "Y";

        if (ctlPet != null)
            ctlPet.Reset();

        ctlGame.UpdateStatus();

        ctlParam.status.SetMomentaryShield(1f);
    }
    #endregion

    #region SIGN EVENT

    /// <summary>
    /// The start sign ends a lap only when it is ready and the track has no separate end sign.
    /// Otherwise OnExitSignEnd ends the lap.
    /// </summary>
    public override void OnEnterSignStart(SignStart _sign)
    {
        if (!_sign.isReady)
            return;

        if (ctlGame.mgrTrack.endSignTransform != null)
            return;

        OnEndLap(_sign.compTransform);
    }

    public override void OnExitSignStart(SignStart _sign)
    {
    }

    public override void OnEnterSignEnd(SignEnd _sign)
    {
        // Entering the end sign takes control away, and leaving it ends the lap.
        controlable = false;
    }

    public override void OnExitSignEnd(SignEnd _sign)
    {
        OnEndLap(_sign.compTransform);
    }

    public override void OnEnterSignCheck(SignCheck _sign)
    {
        G.ED.DispatchEvent<EActionEvent>(EventCreator.ActionCheckPointEvent(_sign.transform.position));

        ctlGame.mgrTrack.TouchCheckPoint(_sign);
        // A checkpoint revives the car on the checkpoint itself, whereas a lap end uses a point
        // one step ahead.
        ctlParam.SetReviveData(_sign.compTransform.position, _sign.compTransform.rotation, roadPathChecker.pathIdx);
    }

    void OnEndLap(Transform _sign)
    {
        ctlGame.mgrTrack.TouchCheckPoint(null);

        // The revive point is the sign position plus one step in the sign's direction, as at the
        // race start.
        ctlParam.SetReviveData(_sign.position + Constants.DIRECTIONS[_sign.rotation.ToDirIndex()], _sign.rotation, roadPathChecker.pathIdx);

        G.ED.DispatchEvent<EGameEvent>(EventCreator.LapEndEvent(pos));
    }
    #endregion

    public override void OnGameOver(bool _isClear)
    {
        // gameEnd is recorded only on a clear, but the recorder is stopped before the base handler
        // runs in either case.
        if (_isClear && canRecordGhost)
            ghostRec.AddAction(TYPE_GHOST_ACTION.gameEnd, compTransform.position);

        if (canRecordGhost)
            ghostRec.Stop();

        base.OnGameOver(_isClear);
    }

    protected override bool CanUpdatingMove()
    {
        // False while updates are cancelled or a teleport is active. The game-over coroutine skips
        // its checks then.
        return !(cancelUpdate || ctlParam.teleport.active);
    }

    void StartCheckingGameOver()
    {
        startCheckingGameOver = true;
    }

    /// <summary>
    /// Polls every 0.1 s until checking starts, then checks every 0.1 s with no exit from the loop.
    /// Within one pass a later check overrides an earlier one: empty energy beats falling, which
    /// beats wrong road. The type is reset after ProcDead so the next pass starts clean.
    /// </summary>
    IEnumerator CheckGameOver_Coroutine()
    {
        while (true)
        {
            if (startCheckingGameOver)
                break;

            yield return new WaitForSeconds(0.1f);
        }

        TYPE_GAMEOVER gameoverType = TYPE_GAMEOVER.none;
        bool isLocatedOnRoad = true;

        while (true)
        {
            if (CanUpdatingMove())
            {
                // The road check is told whether the car is grounded and not on a slope.
                isLocatedOnRoad = ctlGame.mgrTrack.IsLocatedOnRoad(compTransform, (!ctlParam.slope.isLocated) && ctlCharacter.isGrounded);

                if (!isLocatedOnRoad)
                    gameoverType = TYPE_GAMEOVER.wrongRoad;

                if (ctlGame.mgrTrack.IsFalling(compTransform))
                    gameoverType = TYPE_GAMEOVER.falling;

                if (ctlParam.energy.remains == 0 && ctlParam.move.speedPercent == 0.0f)
                    gameoverType = TYPE_GAMEOVER.emptyEnergy;

                if (hitStatus.IsHitForward())
                {
                    if (isActor)
                        ShowBalloon();

                    ctlGame.mgrTrack.SetActiveTutorialSign();
                }

                if (gameoverType != TYPE_GAMEOVER.none)
                {
                    ProcDead(gameoverType);
                    gameoverType = TYPE_GAMEOVER.none;
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

}
