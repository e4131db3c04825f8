/*
 * Turns callbacks from track signs, damage effects and hit objects into changes on the shared
 * parameter controller ctlParam and into events sent through G.ED. When canRecordGhost is set, the
 * turn, pause, teleport and align handlers also add a ghost action whose fields are joined with
 * '|'. The turn, pause, teleport, align and second attack handlers return at once when isDead is
 * set. The fever, energy, first attack, damage and hit handlers do not check isDead.
 */
using UnityEngine;

public class CarActionRecevier : CarControl
{
    [System.NonSerialized]
    public ActionLogger ctlLogger;
    [System.NonSerialized]
    public bool signHoldPressed;
    /// <summary>
    /// Stays true until the first turn is written to the ghost. That first turn record gets a fifth
    /// field from ctlParam.ToSyncParam(), and later turn records have four fields. The flag is
    /// cleared only inside the recording branch, so it stays true while recording is off.
    /// </summary>
    bool isFirstTurn = true;

    #region Sign

    public void OnSign_Turn(SignTurn _sign, ACTION_RESULT _result, int _score, bool _isPerfectAction)
    {
        if (isDead)
            return;

        // A sign counts as new only on its first touch. Repeat touches skip the adventure-mode
        // bookkeeping and the turn and combo events, and dispatch ActionTurnNotFirst instead.
        bool isNewSign = (_sign.touchCount == 1);

        lastTouchedSign = _sign.compTransform;

        if (isNewSign && _result == ACTION_RESULT.great && ctlGame.mode == TYPE_GAME_MODE.adventure)
            ctlGame.mgrTrack.AddGreatSign(_sign);

        if (isNewSign && _result == ACTION_RESULT.bad && ctlGame.mode == TYPE_GAME_MODE.adventure)
            ctlGame.mgrTrack.SetActiveTutorialSign();

        int resultType = (int)_result;
        ctlLogger.AddActionTurn(pos, resultType);

        // ProcTurn gets the result's integer value minus one, not the raw enum value that the
        // logger and events receive.
        ctlParam.ProcTurn(compTransform, _sign.compTransform, _sign.turn, (resultType - 1), isNewSign);

        if (isNewSign)
        {
            G.ED.DispatchEvent<EActionEvent>(EventCreator.ActionTurnEvent(compTransform.position, resultType, _score, _isPerfectAction));

            // The combo count is read after ProcTurn, so the event carries the count as this turn
            // left it.
            if (ctlParam.combo.count > 0)
                G.ED.DispatchEvent<EActionEvent>(EventCreator.ActionComboEvent(compTransform.position, ctlParam.combo.count));
        }
        else
        {
            G.ED.DispatchEvent<EActionEvent>(EventCreator.ActionTurnNotFirst(resultType));
        }

        if (canRecordGhost)
        {
            if (isFirstTurn)
            {
                isFirstTurn = false;
                ghostRec.AddAction(TYPE_GHOST_ACTION.actTurn, compTransform.position,
                    string.Format("{0}|{1}|{2}|{3}|{4}", ctlParam.move.speed, ctlParam.move.dirIdx, _sign.turn, ctlParam.combo.count, ctlParam.ToSyncParam()));
            }
            else
            {
                ghostRec.AddAction(TYPE_GHOST_ACTION.actTurn, compTransform.position,
                    string.Format("{0}|{1}|{2}|{3}", ctlParam.move.speed, ctlParam.move.dirIdx, _sign.turn, ctlParam.combo.count));
            }
        }
    }

    public void OnSign_Pause(bool _b)
    {
        if (isDead)
            return;

        if (canRecordGhost)
        {
            // A pause start is recorded as "1". A pause end is recorded as "0", the recorder's
            // elapsed time for actPause, and the move sync data. Both are written before ProcPause
            // changes anything.
            if (_b)
            {
                ghostRec.AddAction(TYPE_GHOST_ACTION.actPause, compTransform.position, "1");
            }
            else
            {
                ghostRec.AddAction(TYPE_GHOST_ACTION.actPause, compTransform.position,
                    string.Format("{0}|{1}|{2}", "0", ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.actPause), ctlParam.move.ToSyncParam()));
            }
        }

        ctlParam.ProcPause(_b);

        if (_b)
            G.ED.DispatchEvent<EActionEvent>(EventCreator.ActionPauseStartEvent(compTransform.position));
        else
            G.ED.DispatchEvent<EActionEvent>(EventCreator.ActionPauseEndEvent());
    }

    public void OnSign_Teleport(SignTeleport _sign)
    {
        if (isDead)
            return;

        if (canRecordGhost)
        {
            // The entry point, exit position and exit angles (each through ToStringCode(5)) and
            // the move sync data are recorded before ProcTeleport relocates the car.
            ghostRec.AddAction(TYPE_GHOST_ACTION.actTeleport, compTransform.position,
                string.Format("{0}|{1}|{2}|{3}", _sign.pos.ToStringCode(5), _sign.exit.position.ToStringCode(5), _sign.exit.eulerAngles.ToStringCode(5), ctlParam.move.ToSyncParam()));
        }

        ctlParam.ProcTeleport(compTransform, modelTransform, _sign.pos, _sign.exit.position, _sign.exit.eulerAngles);

        G.ED.DispatchEvent<EActionEvent>(EventCreator.ActionTeleportStartEvent(compTransform.position));
    }

    public void OnSign_Fever(float _duration)
    {
        ctlParam.fever.Use(_duration, ctlParam.setting.feverSpeedMax);
    }

    public void OnSign_EnergyCharge(int _inc)
    {
        // Incr returns the amount actually added, so no charge event is sent when nothing was
        // added.
        int inc = ctlParam.energy.Incr(_inc);
        if (inc > 0)
            G.ED.DispatchEvent<EBatteryEvent>(EventCreator.BatteryChargeEvent(inc));
    }

    public void OnSign_Align(Vector3 _sign, int _to)
    {
        if (isDead)
            return;

        ctlParam.ProcAlign(pos, _sign, _to, bodyBounds.halfWidth);

        if (canRecordGhost)
            ghostRec.AddAction(TYPE_GHOST_ACTION.actAlign, compTransform.position, string.Format("{0}|{1}|{2}", _sign.ToStringCode(), _to, bodyBounds.halfWidth));
    }

    public void OnSign_Attack(SignAttack _sign)
    {
        Transform signTranform = (_sign.pivot != null) ? _sign.pivot : _sign.transform;
        Transform bossTransform = ctlGame.mgrTrack.boss.transform;

        // Fires one missile per combo step, and at least one when the combo is zero. For example,
        // a combo of 3 spawns three missiles at the boss.
        int combo = (ctlParam.combo.count > 0) ? ctlParam.combo.count : 1;

        Vector3 pivot = signTranform.position;

        for (int i = 0; i < combo; i++)
        {
            // Each spawn point is jittered by up to 0.6 units horizontally around the pivot,
            // because y is zeroed.
            Vector3 offset = Random.insideUnitSphere * 0.3f * 2f;
            offset.y = 0f;

            GameObject newShotObj = ResourceUtil.CreateGameObject(PrefabUtil.GetMissile(1));
            newShotObj.transform.position = pivot + offset;
            newShotObj.transform.rotation = Quaternion.identity;

            MissileControl shot = newShotObj.GetComponent<MissileControl>();
            shot.SetTarget(bossTransform);

            shot.Init(pivot.y, 2.8f);
        }
    }

    public void OnSign_Attack2(SignAttack2 _sign)
    {
        if (isDead)
            return;

        // Gives 1 point normally and 2 while fever is active.
        int bonusScore = 1;
        if (ctlParam.fever.active)
            bonusScore++;

        // When the sign has no exit, the sign's own transform serves as both entry and exit.
        ctlParam.ProcAttack(compTransform, modelTransform, _sign.transform, (_sign.exit == null) ? _sign.transform : _sign.exit, ctlGame.mgrTrack.boss, bonusScore);

        G.ED.DispatchEvent<EActionEvent>(EventCreator.ActionTeleportStartEvent(compTransform.position));
    }
    #endregion

    #region Effect

    public void OnEffect_Damage(int _damage)
    {
        int damage = _damage;

        // Zero or negative damage does nothing.
        if (damage > 0)
        {
            ctlGame.mgrTrack.SetActiveTutorialSign();

            ctlParam.energy.Incr(-damage);

            G.ED.DispatchEvent<EBatteryEvent>(EventCreator.BatteryDamageEvent(damage));
        }
    }
    #endregion

    #region HitObject
    public void OnHit_FieldItem(int _tid, TYPE_ITEM _type)
    {
        UseItem(_type);
    }

    public void OnHit_Pickable(int _tid, Vector3 _pos)
    {
        // This only forwards the pickable's position and id as an event and changes no car state
        // itself.
        G.ED.DispatchEvent<EHitItemEvent>(EventCreator.HitPickableEvent(_pos, _tid));
    }
    #endregion
}
