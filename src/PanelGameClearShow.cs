/*
 * Result panel shown on stage clear. It shows a clear or a perfect badge and counts a bonus score
 * up to its total. Bonus-score events set the target (last) and a per-frame increment (step), and
 * Update moves curr toward the target, rewriting the label only when the rounded value changes.
 * The score sound starts when the score fade-in finishes, but only if a first-score event arrived;
 * after a final event it stops once the count reaches the target.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PanelGameClearShow : BasePanel
{
    private enum StateType
    {
        Clear,
        Perfect
    }

    [SerializeField] UILabel scoreLabel;
    [SerializeField] AudioSource sfxScore;
    [SerializeField] TweenAlpha tweenAlpahScore;
    [SerializeField] List<GameObject> stateList;

    int score = 0;
    int currInt = 0;
    float curr = 0f;
    float last = 0f;
    float step = 0f;
    bool isFirstScore = false;
    bool isFinalScore = false;

    /// <summary>
    /// The badge is chosen only after the panel's tween delay.
    /// </summary>
    public void Init(bool _perfect)

    {
        StartTweenDelay(() =>
        {
            SetState(_perfect);
        });          
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
        G.ED.AddEventListener<EScoreEvent>(CubieEventType.INCR_BONUS_SCORE, OnBonusScore);
        EventDelegate.Set(tweenAlpahScore.onFinished, OnShowScore);
        // All badges start hidden until SetState picks one.
        for(int i = 0; i < stateList.Count; i++)
        {
            stateList[i].SetActive(false);
        }        
        base.InitPanel();
    }

    void OnDestroy()
    {
        if (G.ED != null)
            G.ED.RemoveEventListener<EScoreEvent>(CubieEventType.INCR_BONUS_SCORE, OnBonusScore);
    }

    void Update()
    {
        if(curr == last)
        {
            if(isFinalScore)
            {
                isFinalScore = false;
                sfxScore.Stop();
            }
            return;
        }

        // If an increment passes the target, the next frame snaps curr to last, so the equality
        // check above can stop the count.
        if(curr < last)
        {
            curr += step;
        } else
        {
            curr = last;
        }

        currInt = Mathf.RoundToInt(curr);
        if(currInt != score)
        {
            score = currInt;
            // N0 adds group separators, so 1234 shows as "+1,234" under a comma-grouping culture.
            string _bonus = string.Format("+{0}", score.ToString("N0"));
            scoreLabel.text = _bonus;
        }
    }

    private void SetState(bool _perfect)
    {
        for(int i = 0; i < stateList.Count; i++)
        {
            stateList[i].SetActive(false);
        }
        if(_perfect)
        {
            // stateList must follow StateType order: element 0 is the clear badge, element 1 the
            // perfect badge.
            stateList[(int)StateType.Perfect].SetActive(true);
        } else
        {
            stateList[(int)StateType.Clear].SetActive(true);
        }
    }

    private void OnBonusScore(EScoreEvent _e)
    {
        if(last == _e.total)
        {
            return;
        }
        last = _e.total;
        // Spreads the remaining distance over about one second of frames at the current frame
        // rate: curr 0, last 600 and deltaTime 0.016 give 600 / 62.5 = 9.6 per frame. The step is
        // at least 1.
        step = (last - curr) / (1f / Time.deltaTime);
        if(step < 1f)
        {
            step = 1f;
        }
        if(_e.first)
        {
            isFirstScore = true;
        }
        if(_e.final)
        {
            isFinalScore = true;
        }
    }

    private void OnShowScore()
    {
        if(isFirstScore)
        {
            isFirstScore = false;
            sfxScore.Play();
        }
    }
}
