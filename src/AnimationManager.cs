/*
 * Drives timed movement effects on one car with DOTween sequences, keeping at most one active
 * sequence per TYPE_CAR_TWEEN in tweens. Each CreateTween_* method first clears any sequence of
 * the same type without the empty check, logs a ghost entry for an actor car, sets effect.hasTween
 * and stores the new sequence. The handlers given to CTSTween and the fake-tween coroutine both
 * end a tween through ClearTween. Only a clear that leaves tweens empty resets hasTween and the
 * model's local pose.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager
{
    [NonSerialized]
    public GameModeBase ctlGame;
    [NonSerialized]
    public CarControl ctlCar;
    private Dictionary<TYPE_CAR_TWEEN, Sequence> tweens = new Dictionary<TYPE_CAR_TWEEN, Sequence>();

    public AnimationManager(GameModeBase _ctlGame, CarControl _ctlCar)
    {
        ctlGame = _ctlGame;
        ctlCar = _ctlCar;
    }

    public void PlayAnimation(int _obsUid, float _duration, string _animName, WrapMode _wrapMode)
    {
        ctlCar.modelAnim.Play(_animName, _wrapMode);

        // A positive duration also opens an animation-type fake tween; when that tween is cleared,
        // ClearTween stops modelAnim.
        if (_duration > 0)
        {
            CreateTween_Fake(_duration, TYPE_CAR_TWEEN.animation);
        }
    }

    public void StopAnimation(int _obsUid, string _animName)
    {
    }

    public void CreateTween_Slip(float _duration, float _xz)
    {
        // Clearing with _checkEmpty false leaves hasTween and the model pose untouched while the
        // new tween replaces the old one.
        if (tweens.Has(TYPE_CAR_TWEEN.spin) == true)
        {
            ClearTween(TYPE_CAR_TWEEN.spin, false);
        }

        if (ctlCar.isActor == true)
        {
            AddGhostLog(TYPE_CAR_TWEEN.spin, _duration, 0, _xz);
        }

        ctlCar.ctlParam.effect.hasTween = true;

        Sequence seq = DOTween.Sequence().SetLoops(1, LoopType.Yoyo);
        // _xz is a target world coordinate, not a distance: the sequence moves the car to it along
        // the axis that useX selects.
        if (ctlCar.ctlParam.move.useX == true)
        {
            seq.Insert(0f, ctlCar.compTransform.DOMoveX(_xz, _duration).SetEase(Ease.OutSine));
        }
        else
        {
            seq.Insert(0f, ctlCar.compTransform.DOMoveZ(_xz, _duration).SetEase(Ease.OutSine));
        }
        CTSTween.Add(seq, OnEndTween_Slip);

        tweens[TYPE_CAR_TWEEN.spin] = seq;
    }

    private void OnEndTween_Slip(Sequence _tween)
    {
        ClearTween(TYPE_CAR_TWEEN.spin);
    }

    public void CreateTween_Reverse(float _duration)
    {
        if (tweens.Has(TYPE_CAR_TWEEN.spring) == true)
        {
            ClearTween(TYPE_CAR_TWEEN.spring, false);
        }

        if (ctlCar.isActor == true)
        {
            AddGhostLog(TYPE_CAR_TWEEN.spring, _duration, 0, 0f);
        }

        ctlCar.ctlParam.effect.hasTween = true;
        CreateTween_Fake(_duration, TYPE_CAR_TWEEN.spring);
    }

    public void CreateTween_Outside(float _duration, Vector3 _toPos)
    {
        if (tweens.Has(TYPE_CAR_TWEEN.outside) == true)
        {
            ClearTween(TYPE_CAR_TWEEN.outside, false);
        }

        if (ctlCar.isActor == true)
        {
            AddGhostLog(TYPE_CAR_TWEEN.outside, _duration, 0, 0f);
            G.DispatchEvent(EventCreator.StartFlyingByObstacle());
        }

        ctlCar.ctlParam.effect.hasTween = true;

        Sequence seq = DOTween.Sequence().SetLoops(1, LoopType.Yoyo);
        // X and Z move linearly while Y eases out; all three start at 0 and share the same
        // duration.
        seq.Insert(0f, ctlCar.compTransform.DOMoveX(_toPos.x, _duration).SetEase(Ease.Linear));
        seq.Insert(0f, ctlCar.compTransform.DOMoveZ(_toPos.z, _duration).SetEase(Ease.Linear));
        seq.Insert(0f, ctlCar.compTransform.DOMoveY(_toPos.y, _duration).SetEase(Ease.OutSine));
        CTSTween.Add(seq, OnEndTween_Outside);

        tweens[TYPE_CAR_TWEEN.outside] = seq;
    }

    private void OnEndTween_Outside(Sequence _tween)
    {
        ClearTween(TYPE_CAR_TWEEN.outside);
    }

    public void CreateTween_Fake(float _duration)
    {
        CreateTween_Fake(_duration, TYPE_CAR_TWEEN.fake);
    }

    public void CreateTween_Fake(float _duration, TYPE_CAR_TWEEN _type)
    {
        if (tweens.ContainsKey(_type) == true)
        {
            ClearTween(_type, false);
        }

        if (ctlCar.isActor == true)
        {
            AddGhostLog(_type, _duration, 0, 0f);
        }

        ctlCar.ctlParam.effect.hasTween = true;

        // Fake sequences hold no tweens; the coroutine below supplies the timing.
        Sequence seq = DOTween.Sequence().SetLoops(1, LoopType.Yoyo);
        tweens[_type] = seq;

        StoppableCoroutine loop = new StoppableCoroutine(CreateTween_FakeLoop(_type, _duration, seq));
        ctlCar.StartCoroutine(loop);
    }

    private IEnumerator CreateTween_FakeLoop(TYPE_CAR_TWEEN _type, float _duration, Sequence _seq)
    {
        yield return new CTSWaitForSeconds(_duration);
        // The identity check stops a stale coroutine from clearing a newer sequence. For example,
        // a 1 s fake started at t=0 and replaced at t=0.5 by another 1 s fake wakes at t=1, finds
        // a different sequence and does nothing; the newer one clears at t=1.5.
        if (tweens.ContainsKey(_type) == true && tweens[_type] == _seq)
        {
            ClearTween(_type);
        }
    }

    private void AddGhostLog(TYPE_CAR_TWEEN _type, float _duration, int _amount, float _xz)
    {
        if (ctlCar.canRecordGhost == true)
        {
            // The payload is "speed|type|duration|amount|xz"; every caller here passes 0 for
            // amount.
            ctlCar.ghostRec.AddAction(TYPE_GHOST_ACTION.hitObsEnvOnceEnter, ctlCar.pos, string.Format("{0}|{1}|{2}|{3}|{4}", ctlCar.ctlParam.move.speed, (int)_type, _duration, _amount, _xz));
        }
    }

    private void OnEndTween(TYPE_CAR_TWEEN _type)
    {
        ClearTween(_type);
    }

    private void ClearTween(TYPE_CAR_TWEEN _type, bool _checkEmpty = true)
    {
        if (tweens.Has(_type) == false)
        {
            return;
        }

        Sequence seq = tweens[_type];
        // The entry is removed before the sequence is killed, so the Count test below sees only
        // the remaining tweens.
        tweens.Remove(_type);

        seq.Pause();
        seq.Kill();
        seq = null;

        switch (_type)
        {
            case TYPE_CAR_TWEEN.animation:
                ctlCar.modelAnim.Stop(false);
                break;
            default:
                break;
        }

        // The model's local rotation and position are restored only when no tweens remain;
        // replacements skip this by passing _checkEmpty false.
        if (_checkEmpty == true && tweens.Count == 0)
        {
            ctlCar.ctlParam.effect.hasTween = false;
            ctlCar.modelTransform.localRotation = Quaternion.identity;
            ctlCar.modelTransform.localPosition = Vector3.zero;
        }

        // The exit is recorded whenever canRecordGhost is true, including replacement clears,
        // without the isActor check used on entry.
        if (ctlCar.canRecordGhost == true)
        {
            ctlCar.ghostRec.AddAction(TYPE_GHOST_ACTION.hitObsEnvOnceExit, ctlCar.pos, string.Format("{0}", ctlCar.ghostRec.GetElapsedTime(TYPE_GHOST_ACTION.hitObsEnvOnceExit)));
        }
    }
}
