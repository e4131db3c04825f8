/*
 * Turns a transform around the y axis by a relative angle, either in one step or with a spring
 * ease, using one shared object that runs a coroutine and calls back once the goal angle is
 * reached. Only one rotation runs at a time.
 */
using UnityEngine;
using System;
using System.Collections;

public class RotateUtil : MonoBehaviour
{
    class RotationParam
    {
        public float angle;
        public bool immediately;
        public float rotationStrengh;
        public Action onEnd = () => { };
    }

    static RotateUtil instance = null;
    Transform target;
    float targetAngle;
    float curAngle;

    /// <summary>
    /// A new call stops any running rotation, even on another transform, and that rotation's onEnd
    /// never runs. Example: local y = 10 and _deltaAngle = 90 give a goal of 100.
    /// </summary>
    public static void Rotate(Transform _target, float _deltaAngle, float _strengh, Action _onEnd, bool _immediately)
    {
        if (null == instance)
        {
            instance = new GameObject().AddComponent<RotateUtil>();
            instance.name = "RotateUtil";
        }

        instance.curAngle = _target.localEulerAngles.y;
        instance.target = _target;
        // The coroutine is started and stopped by name, which is what lets StopCoroutine find the
        // earlier run.
        instance.StopCoroutine("Rotate_Coroutine");

        RotationParam param = new RotationParam();
        param.angle = instance.curAngle + _deltaAngle;
        param.immediately = _immediately;
        param.rotationStrengh = _strengh;
        param.onEnd = _onEnd;
        instance.StartCoroutine("Rotate_Coroutine", param);
    }

    IEnumerator Rotate_Coroutine(RotationParam _param)
    {
        targetAngle = _param.angle;

        while (true)
        {
            // Exact equality is reachable because each step snaps to the goal within 0.01; onEnd
            // runs on the frame after the last move.
            if (curAngle == targetAngle)
            {
                _param.onEnd();
                break;
            }

            float _nextAngle = 0;
            if (_param.immediately)
            {
                _nextAngle = targetAngle;
            }
            else
            {
                // Eases from the current angle toward the goal by an amount set by the strength
                // and this frame's time.
                _nextAngle = NGUIMath.SpringLerp(curAngle, targetAngle, _param.rotationStrengh, Time.deltaTime);
            }

            if (Mathf.Abs(targetAngle - _nextAngle) < 0.01f)
            {
                _nextAngle = targetAngle;
            }

            target.localEulerAngles = new Vector3(target.localEulerAngles.x, _nextAngle, target.localEulerAngles.z);
            float _deltaAngle = _nextAngle - curAngle;
            // curAngle keeps the value written instead of reading the transform back.
            curAngle += _deltaAngle;

            yield return null;
        }
    }
}
