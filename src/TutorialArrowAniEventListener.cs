/*
 * Relays animation events to the TutorialArrow given through SetArrow, which TutorialArrow.Init
 * sets; an event before that would find arrow null.
 */
using UnityEngine;

//チュートリアル矢印のイベントリスナー
//アニメーションにセットされたイベントによってフォーカスエフェクト等を制御する
public class TutorialArrowAniEventListener : AniEventListenerBase
{
    TutorialArrow arrow;

    public void SetArrow(TutorialArrow _arrow)
    {
        arrow = _arrow;
    }

    void OnChangeCarAnimation(TYPE_TUTORIAL_CAR_ANIM _type)
    {
        arrow.OnChangeCarAnimation(_type);
    }

    void OnProgress(TYPE_TUTORIAL_ARROW_PROGRESS _type)
    {
        arrow.OnProgress(_type);
    }
}
