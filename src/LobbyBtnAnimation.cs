/*
 * Plays the Start clip whenever the button is enabled, then switches to Idle after startDelay
 * seconds unless another clip is played first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyBtnAnimation : MonoBehaviour
{
    [SerializeField]
    Animation ani;

    Coroutine idleAniPlayCoroutine;

    [SerializeField]
    float startDelay = 0.7f;

    public void PlayClick()
    {
        PlayAni("Action");
    }

    public void PlayIdle()
    {
        PlayAni("Idle");
    }

    void OnEnable()
    {
        PlayAni("Start");
        idleAniPlayCoroutine = StartCoroutine(DoAfterDelay(startDelay, () =>
        {
            PlayIdle();
        }));
    }

    void PlayAni(string _aniName)
    {
        if (null == ani)
        {
            return;
        }

        // Any clip request cancels the pending switch to Idle, so a click during the start delay
        // keeps the Action clip playing.
        if (idleAniPlayCoroutine != null)
        {
            StopCoroutine(idleAniPlayCoroutine);
            idleAniPlayCoroutine = null;
        }

        ani.Play(_aniName);
    }

    IEnumerator DoAfterDelay(float _delay, System.Action _do)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
