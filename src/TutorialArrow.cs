/*
 * Drives the in-game tutorial pointer. After Init wires it to a panel, SetInfo picks whether the
 * arrow model, the guide car, or both in turn are shown, and starts the arrow clip. Progress
 * events from that clip, forwarded by TutorialArrowAniEventListener, trigger the panel's pointer
 * and focus effects. The end event calls Repeat, which flips guideState and replays after
 * repeatDelay seconds. Car events change the guide car's clip only while in the guide state.
 */
using UnityEngine;
using System.Collections;
using System;

//インゲームチュートリアルの矢印状態を制御するクラス
public class TutorialArrow : MonoBehaviour
{
    //矢印モデル
    [SerializeField]
    GameObject arrowModel;

    //ガイドモデル
    [SerializeField]
    GameObject guideModel;

    [NonSerialized]
    public Transform compTransform;

    PanelTutorialInGameAction panel;
    Animation arrowAnim;
    TYPE_TUTORIAL_ARROW_ANIM arrowAnimName;
    Transform guide;
    Animation guideAnim;
    //アニメーションの繰り返し間隔
    float repeatDelay;
    //状態によって表示させる矢印かガイドを切り替える
    bool useArrowAnim;
    bool useGuideAnim;
    STATE_TUTORIAL_ARROW guideState = STATE_TUTORIAL_ARROW.arrow;

    void Awake()
    {
        // Both lookups happen in Awake, before Init creates the guide car, so arrowAnim is the
        // first Animation found on this object or its children without the car.
        compTransform = transform;

        //矢印本体のアニメーション
        arrowAnim = gameObject.GetComponentInChildren<Animation>();
    }

    public void Init(PanelTutorialInGameAction _panel)
    {
        panel = _panel;

        //車のアニメーション
        if (guideModel != null)
        {
            guide = ResourceUtil.CreateGameObject(guideModel.transform, "GameKit/Tutorial/P_TCar_016").transform;
            guide.localPosition = Vector3.zero;
            guide.localRotation = Quaternion.Euler(0, 90, 90);
            guideAnim = guide.Find("model/body").GetComponent<Animation>();
            guideAnim.SetSpeed(0.4f);
        }

        // Must run before the arrow clip plays, as the listener forwards its events to this
        // object; the object is then hidden until SetInfo decides.
        GetComponentInChildren<TutorialArrowAniEventListener>().SetArrow(this);

        NGUITools.SetActive(gameObject, false);
    }

    //矢印モデルの位置と回転を設定する
    public void SetTransform(Vector3 _pos, Vector3 _rot)
    {
        compTransform.position = _pos;
        compTransform.rotation = _rot.ToQuaternion();
    }

    //矢印モデルの制御情報を設定する
    public void SetInfo(GameTutorialInfo _info)
    {
        // With both flags set, the pointer starts with the arrow and alternates each repeat. With
        // guide only, it starts and stays with the car. With arrow only, it shows the arrow.
        arrowAnimName = _info.animName;
        repeatDelay = _info.repeatDelay;
        useArrowAnim = _info.useArrowAnim;
        useGuideAnim = _info.useGuideAnim;

        //最初はアニメーションで指す
        guideState = STATE_TUTORIAL_ARROW.arrow;
        //アニメーションを使わないならガイドでタッチの案内をする
        if (!useArrowAnim && useGuideAnim)
            guideState = STATE_TUTORIAL_ARROW.guide;

        //アニメーションもガイドも使わない場合は画面にタッチした時点で毎回中断されるのでゲームオブジェクトを無効にしておく
        if (arrowAnimName == TYPE_TUTORIAL_ARROW_ANIM.HowToPlay1 || (useArrowAnim == false && useGuideAnim == false))
        {
            // For HowToPlay1, or with no flags set, the object stays hidden and Play is not
            // called, so no events ever drive Repeat.
            NGUITools.SetActive(gameObject, false);
        }
        else
        {
            NGUITools.SetActive(gameObject, true);
            arrowAnim.SetSpeed(_info.animSpeed);
            Play();
        }
    }
    void Play()
    {
        if (arrowAnimName == TYPE_TUTORIAL_ARROW_ANIM.HowToPlay1)
            return;

        if (useArrowAnim && useGuideAnim)
        {
            if (guideState == STATE_TUTORIAL_ARROW.arrow)
                ShowArrow();
            else
                ShowGuide();
        }
        else if (useArrowAnim)
        {
            ShowArrow();
        }
        else if (useGuideAnim)
        {
            ShowGuide();
        }

        // Restarted from the beginning each cycle, even while only the car is shown; the end
        // progress event that calls Repeat arrives through OnProgress.
        arrowAnim.Stop();
        arrowAnim.Play(arrowAnimName.ToString());
    }

    void ShowArrow()
    {
        NGUITools.SetActive(arrowModel, true);
        if (guideModel != null)
        {
            NGUITools.SetActive(guideModel, false);
            guideAnim.Stop();
        }
    }

    void ShowGuide()
    {
        NGUITools.SetActive(arrowModel, false);
        if (guideModel != null)
        {
            NGUITools.SetActive(guideModel, true);
            guideAnim.Play("Run");
        }
    }

    //アニメーションとガイドの切り替え
    void ToggleGuideState()
    {
        // Flips on every Repeat, but Play only reads it when both anims are used.
        guideState = guideState == STATE_TUTORIAL_ARROW.arrow ? STATE_TUTORIAL_ARROW.guide : STATE_TUTORIAL_ARROW.arrow;
    }

    //アニメーションの繰り返し処理
    void Repeat()
    {
        ToggleGuideState();
        // E.g. repeatDelay 1: the arrow object hides, and one second later it shows again and Play
        // runs with the flipped state. At 0 or below, Play runs at once.
        if (repeatDelay > 0)
        {
            NGUITools.SetActive(arrowAnim.gameObject, false);
            StartCoroutine(Repeat_());
        }
        else
        {
            Play();
        }
    }

    IEnumerator Repeat_()
    {
        yield return new WaitForSeconds(repeatDelay);

        NGUITools.SetActive(arrowAnim.gameObject, true);
        Play();
    }

    //チュートリアル車のアニメーションイベント
    public void OnChangeCarAnimation(TYPE_TUTORIAL_CAR_ANIM _type)
    {
        //ガイド状態でなければ表示しない
        if (guideState == STATE_TUTORIAL_ARROW.arrow)
            return;

        if (guideModel != null)
        {
            guideAnim.CrossFade(_type.ToString());
        }
    }

    //インゲームチュートリアルのアニメーションイベント
    public void OnProgress(TYPE_TUTORIAL_ARROW_PROGRESS _type)
    {
        switch (_type)
        {
            //カーソルが0.5秒静止したとき
            case TYPE_TUTORIAL_ARROW_PROGRESS.touch:
                panel.ShowPointerEffect();
                panel.ShowFocusEffect();
                break;
            //カーソルを移動させたとき
            case TYPE_TUTORIAL_ARROW_PROGRESS.touch2:
                panel.ShowPointerEffect();
                panel.ShowFocusEffect2();
                break;
            //矢印アニメーションの終了
            case TYPE_TUTORIAL_ARROW_PROGRESS.end:
                panel.HideFocusEffect();
                Repeat();
                break;
            //カーソル未使用時の指差しアニメーションの開始
            case TYPE_TUTORIAL_ARROW_PROGRESS.touchShow:
                panel.ShowFocusEffect();
                break;
            //カーソル未使用時の指差しアニメーションの終了
            case TYPE_TUTORIAL_ARROW_PROGRESS.endShow:
                panel.HideFocusEffect();
                break;
        }
    }
}
