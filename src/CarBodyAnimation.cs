/*
 * Chooses which clip of an Animation component plays on a car body, and at what speed. A base clip
 * is always remembered and an optional extra clip plays over it. Update restarts the base when it
 * stops, returns to the base when an extra finishes, or replays the current clip when locked.
 * Skill mode suppresses crossfades while Play still records the requested clip, and StopSkill
 * resumes the base. Playback speed combines the requested speed with Game.timeScale and drops to 0
 * while the game is paused.
 */
using System.Collections.Generic;

using UnityEngine;

public class CarBodyAnimation : MonoBehaviour
{
    public bool paused { get; protected set; }

    private Transform compTransform;
    private Animation anim;
    private Dictionary<int, string> baseAnimNames;
    private Dictionary<int, string> extraAnimNames;
    private bool isSkill = false;
    private bool locked = false;
    private TYPE_CAR_BODY_EXTRA_ANIM extraAnimType = TYPE_CAR_BODY_EXTRA_ANIM.None;
    private TYPE_CAR_BODY_BASE_ANIM baseAnimType = TYPE_CAR_BODY_BASE_ANIM.Pause;
    /// <summary>
    /// speedN and ctsSpeedN hold speeds in hundredths, so a change that rounds to the same value
    /// does not re-apply the speed. The cts pair also includes Game.timeScale and pause.
    /// </summary>
    private int speedN = 100;
    private float speedF = 1f;
    private int ctsSpeedN = 100;
    private float ctsSpeedF = 1f;

    public void Init(Transform _transform)
    {
        compTransform = _transform;
        anim = compTransform.GetComponent<Animation>();

        baseAnimNames = new Dictionary<int, string>();
        // Clip names come from the enum members themselves, base values 1 to 3 and extra values 0
        // to 6, and CrossFade looks clips up by these names.
        for (int i = 1; i <= 3; ++i)
        {
            baseAnimNames[i] = ((TYPE_CAR_BODY_BASE_ANIM)i).ToString();
        }

        extraAnimNames = new Dictionary<int, string>();
        for (int i = 0; i < 7; ++i)
        {
            extraAnimNames[i] = ((TYPE_CAR_BODY_EXTRA_ANIM)i).ToString();
        }
    }

    public void SetSpeed(float _speed)
    {
        if (_speed > 0f)
        {
            // For example, 1.234 and 1.236 round to 123 and 124. A speed that rounds to the
            // current value is ignored, as is any speed at or below 0.
            int speedN = Mathf.RoundToInt(_speed * 100);
            if (this.speedN != speedN)
            {
                this.speedN = speedN;
                this.speedF = _speed;
                this.ctsSpeedF = speedF * Game.timeScale;
                this.ctsSpeedN = Mathf.RoundToInt(ctsSpeedF * 100);
                anim.SetSpeed(ctsSpeedF);
            }
        }
    }

    public bool IsPlaying(TYPE_CAR_BODY_BASE_ANIM _type)
    {
        return anim.IsPlaying(baseAnimNames[(int)_type]);
    }

    public bool IsPlaying(TYPE_CAR_BODY_EXTRA_ANIM _type)
    {
        return anim.IsPlaying(extraAnimNames[(int)_type]);
    }

    public void Play(TYPE_CAR_BODY_BASE_ANIM _type)
    {
        if (locked == true)
        {
            return;
        }

        paused = false;
        baseAnimType = _type;
        // Starting a base clip always drops any extra clip.
        extraAnimType = TYPE_CAR_BODY_EXTRA_ANIM.None;

        if (isSkill == true)
        {
            return;
        }
            
        anim.CrossFade(baseAnimNames[(int)_type]);
    }

    public void Play(TYPE_CAR_BODY_EXTRA_ANIM _type)
    {
        if (locked == true)
        {
            return;
        }

        paused = false;
        extraAnimType = _type;

        if (isSkill == true)
        {
            return;
        }

        anim.CrossFade(extraAnimNames[(int)_type]);
    }

    public void Unlock()
    {
        locked = false;
    }

    public void ForcePlay(TYPE_CAR_BODY_BASE_ANIM _type, bool _unlock = false)
    {
        isSkill = false;
        locked = false;
        Stop();
        Play(_type);
        // The animation stays locked unless _unlock is true, so later Play and PlaySkill calls are
        // ignored until Unlock or another ForcePlay.
        locked = !_unlock;
    }

    public void ForcePlay(TYPE_CAR_BODY_EXTRA_ANIM _type, bool _unlock = false)
    {
        isSkill = false;
        locked = false;
        Stop();
        Play(_type);
        locked = !_unlock;
    }

    private void ForceLoop()
    {
        locked = false;
        Stop();
        if (extraAnimType == TYPE_CAR_BODY_EXTRA_ANIM.None)
        {
            Play(baseAnimType);
        }
        else
        {
            Play(extraAnimType);
        }
        locked = true;
    }

    public void PlaySkill()
    {
        if (locked == true)
        {
            return;
        }

        isSkill = true;
        // Plays the clip for base value 3 without changing baseAnimType.
        anim.CrossFade(baseAnimNames[3]);
    }

    public void StopSkill()
    {
        isSkill = false;
        PlayBaseAnim();
    }

    public void PlayBaseAnim()
    {
        Play(baseAnimType);
    }

    public void Stop()
    {
        paused = true;
        anim.Stop();
    }

    private void Update()
    {
        // Recomputed every frame, so timeScale or pause changes apply even when SetSpeed is not
        // called.
        float speed = Game.isPaused == true ? 0f : speedF * Game.timeScale;

        int newSpeedN = Mathf.RoundToInt(speed * 100);
        if (ctsSpeedN != newSpeedN)
        {
            ctsSpeedN = newSpeedN;
            ctsSpeedF = speed;
            anim.SetSpeed(ctsSpeedF);
        }

        if (paused == true)
        {
            return;
        }

        if (extraAnimType == TYPE_CAR_BODY_EXTRA_ANIM.None)
        {
            // base.
            if (IsPlaying(baseAnimType) == false)
            {
                if (locked == true)
                {
                    ForceLoop();
                }
                else
                {
                    Play(baseAnimType);
                }
            }
        }
        else
        {
            // extra.
            if (IsPlaying(extraAnimType) == false)
            {
                if (locked == true)
                {
                    ForceLoop();
                }
                else
                {
                    Play(baseAnimType);
                }
            }
        }
    }
}
