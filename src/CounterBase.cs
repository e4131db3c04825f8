using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The "3, 2, 1, GO" counter shown before the race starts and when it resumes; it counts in real
/// time (the game is paused meanwhile) and calls onClose at the end.
/// </summary>
public class CounterBase : MonoBehaviour
{
	public int count = 3;
	public float step = 0.8f;
	public UILabel lblCount;
	[NonSerialized]
	public Action onClose;

	public void Play()
	{
		StopAllCoroutines();
		StartCoroutine(Count());
	}

	IEnumerator Count()
	{
		for (int i = count; i > 0; i--)
		{
			lblCount.text = i.ToString();
			yield return new WaitForSeconds(step);
		}
		lblCount.text = "GO";
		yield return new WaitForSeconds(step * 0.5f);
		if (onClose != null)
			onClose();
	}
}
