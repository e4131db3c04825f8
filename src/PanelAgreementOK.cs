using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelAgreementOK : BasePanel {
    [SerializeField]
    private List<GameObject> msgAOSList;
    [SerializeField]
    private List<GameObject> msgIOSList;
    [SerializeField]
    private List<UILabel> dateList;
    [SerializeField]
    private AudioSource sfxOpen;
    [SerializeField]
    private float closeDelay = 3f;

    private PushType pushType = PushType.None;

    public override void Close() {
        DestroyWithTween();

        G.DispatchEvent(EventCreator.CompleteAgreement());
    }

    public void Init(PushType _type) {
        pushType = _type;

        InitMsg();
        InitDate();

        StartTweenDelay(() => {
            sfxOpen.Play();
        });

        DoAfterTweenCompleted(() => {
            StartCoroutine(CloseDelay());
        });
    }

    protected override void InitPanel() {
        autoStartTween = false;

        base.InitPanel();
    }

    private void InitMsg() {
        for (int i = 0; i < msgAOSList.Count; i++) {
            msgAOSList[i].SetActive(false);
        }
        for (int i = 0; i < msgIOSList.Count; i++) {
            msgIOSList[i].SetActive(false);
        }

#if UNITY_IOS
        msgIOSList[(int)pushType].SetActive(true);
#else
        msgAOSList[(int)pushType].SetActive(true);
#endif
    }

    private void InitDate() {
        for (int i = 0; i < dateList.Count; i++) {
            dateList[i].gameObject.SetActive(false);
        }

        dateList[(int)pushType].gameObject.SetActive(true);

        DateTime now = TimeUtil.ConvertTimeStampToDateTime(G.SERVER_TIME.now);

        dateList[(int)pushType].text = string.Format(dateList[(int)pushType].text, now.Year, now.Month, now.Day);
    }

    IEnumerator CloseDelay() {
        yield return new WaitForSeconds(closeDelay);

        Close();
    }
}
