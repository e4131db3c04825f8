/*
 * Plays a staggered entrance for six rank boxes with one DOTween sequence started in Start. Each
 * box moves from local position (0, -1600, 0) to its placed position over 0.6 s, snapped to whole
 * units, with starts 0.4 s apart beginning at 0.4 s.
 */
using UnityEngine;
using DG.Tweening;

public class UiCD24I_PvpRacePopEndSuccess2Animation : MonoBehaviour {

#region MonoBehaviour functions

	public GameObject objBoxRank01;
	public GameObject objBoxRank02;
	public GameObject objBoxRank03;
	public GameObject objBoxRank04;
	public GameObject objBoxRank05;
	public GameObject objBoxRank06;
	
	private void Start()
	{
		PlayBoxAnimation();
	}

	private void PlayBoxAnimation()
	{
	    // OnComplete runs GoToNextPhase once the last box lands, at 2.4 + 0.6 = 3.0 s.
	    DG.Tweening.Sequence mySequence = DOTween.Sequence().OnComplete(GoToNextPhase);
	    mySequence.Insert(0.4f, objBoxRank01.transform.DOLocalMove(new Vector3(0,-1600f,0), 0.6f, true).From());
	    mySequence.Insert(0.8f, objBoxRank02.transform.DOLocalMove(new Vector3(0,-1600f,0), 0.6f, true).From());
	    mySequence.Insert(1.2f, objBoxRank03.transform.DOLocalMove(new Vector3(0,-1600f,0), 0.6f, true).From());
	    mySequence.Insert(1.6f, objBoxRank04.transform.DOLocalMove(new Vector3(0,-1600f,0), 0.6f, true).From());
	    mySequence.Insert(2.0f, objBoxRank05.transform.DOLocalMove(new Vector3(0,-1600f,0), 0.6f, true).From());
	    mySequence.Insert(2.4f, objBoxRank06.transform.DOLocalMove(new Vector3(0,-1600f,0), 0.6f, true).From());
	    
	    mySequence.Play();
    }
    private void GoToNextPhase()
    {
    }	
#endregion
}
