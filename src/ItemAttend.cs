/*
 * One day cell in the attendance board: it shows the day number and reward, and toggles the stamp
 * and background from info.earned, with an optional drop-in animation of the stamp.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class ItemAttend : MonoBehaviour
{
    public WidReward widReward;

    public UILabel[] lblDay;

    public UISprite sprStamp;
    public UISprite[] sprBg;

    public UILabel lblAmount;

    // 보여지지 않지만 유도용 정보
    [NonSerialized]
    public DAttend info;

    public void Init(DAttend _info)
    {
        info = _info;

        string day = info.order.ToString();
        // Both day labels get the same text.
        lblDay[1].text = lblDay[0].text = day;

        widReward.Init(info);
    }

    public void UpdateStamp(float _duration)
    {
        NGUITools.SetActive(sprStamp.gameObject, info.earned);

        // 배경
        NGUITools.SetActive(sprBg[0].gameObject, info.earned);
        NGUITools.SetActive(sprBg[1].gameObject, !info.earned);

        // A duration of zero, or less, applies the earned state at once with no animation.
        if (_duration > 0f)
        {
            // 도장
            Transform stamp = sprStamp.transform;
            // The stamp starts at four times its size and shrinks to normal over _duration.
            stamp.localScale = new Vector3(4f, 4f, 4f);

            tween = new Sequence(new SequenceParms()
                .Loops(1, LoopType.Yoyo));

            tween.Insert(0f, HOTween.To(stamp, _duration, new TweenParms()
                .Prop("localScale", new Vector3(1f, 1f, 1f))
                .Ease(EaseType.EaseOutSine)));

            tween.Play();
        }
    }

    protected Sequence tween;
}
