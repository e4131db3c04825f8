/*
 * Holds a group of particle systems that are stopped on Awake. Play starts them all together after
 * the given delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageWorldUnlockActor : MonoBehaviour
{
    [SerializeField] private ParticleEndChecker endChecker;
    [SerializeField] private List<ParticleSystem> particleList;

    public void Play(float _delay, System.Action _onEnd)
    {
        StartCoroutine(DoAfterDelay(() =>
        {
            PlayParticle();
            // The end checker receives _onEnd at the moment the particles start, so the callback
            // waits on their finish rather than on the delay.
            endChecker.Check(_onEnd);
        }, _delay));
    }

    private void Awake()
    {
        StopParticle();
    }

    private void PlayParticle()
    {
        for( int i = 0; i < particleList.Count; ++i )
        {
            particleList[i].Play();
        }
    }

    private void StopParticle()
    {
        for( int i = 0; i < particleList.Count; ++i )
        {
            particleList[i].Stop();
        }
    }

    private IEnumerator DoAfterDelay(System.Action _do, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
