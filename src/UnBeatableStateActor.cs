/*
 * Makes the car blink while unbeatable. Init subscribes to the start and end unbeatable events and
 * gathers the body parts. A start event restarts a coroutine that toggles them, and an end event
 * stops it and shows all parts again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnBeatableStateActor : MonoBehaviour
{
	private Coroutine actCoroutine = null;
	private List<Transform> bodyList = new List<Transform>();

	public void Init()
	{
		G.ED.AddEventListener<EActionEvent>(CubieEventType.START_UNBEATABLE_CUBIE, OnStartUnBeatableCubie);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.END_UNBEATABLE_CUBIE, OnEndUnBeatableCubie);

		this.InitBody();
	}

	private void OnDestroy()
	{
		if ( null != G.ED )
		{
			G.ED.RemoveEventListener<EActionEvent>(CubieEventType.START_UNBEATABLE_CUBIE, OnStartUnBeatableCubie);
			G.ED.RemoveEventListener<EActionEvent>(CubieEventType.END_UNBEATABLE_CUBIE, OnEndUnBeatableCubie);
		}
	}

	private void InitBody()
	{
		// Bodies are the direct children of the first CarAnimationEventListener found; with none,
		// the list stays empty and blinking changes nothing.
		var carAnimListener = this.gameObject.GetComponentInChildren<CarAnimationEventListener>();
		if ( null == carAnimListener )
		{
			return;
		}

		for( int i = 0; i < carAnimListener.transform.childCount; i ++ )
		{
			this.bodyList.Add(carAnimListener.transform.GetChild(i));
		}
	}

	private void OnStartUnBeatableCubie(EActionEvent _e)
	{
		// Stopping first keeps at most one blink coroutine when start events repeat.
		this.StopAct();
		this.StartAct();
	}

	private void OnEndUnBeatableCubie(EActionEvent _e)
	{
		this.StopAct();
	}

	private void StartAct()
	{
		this.actCoroutine = StartCoroutine(this.ActCoroutine());
	}

	private void StopAct()
	{
		if ( null != this.actCoroutine )
		{
			StopCoroutine(this.actCoroutine);
			this.actCoroutine = null;
		}

		this.SetBodyActive(true);
	}

	private void SetBodyActive(bool _enabled)
	{
		for (int i = 0; i < this.bodyList.Count; i ++)
		{
			this.bodyList[i].gameObject.SetActive(_enabled);
		}
	}

	private IEnumerator ActCoroutine()
	{
		bool enabled = true;
		while (true)
		{
			// Flips before the first wait, so the parts vanish at once; one hide-show cycle lasts
			// at least 0.04 s.
			enabled = !enabled;
			this.SetBodyActive(enabled);

			yield return new WaitForSeconds(0.02f);
		}
	}
}
