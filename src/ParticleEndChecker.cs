using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Calls back once every particle system under this object has finished.
/// </summary>
public class ParticleEndChecker : MonoBehaviour
{
	public void Check(Action _onEnd)
	{
		StopAllCoroutines();
		StartCoroutine(WaitEnd(_onEnd));
	}

	private IEnumerator WaitEnd(Action _onEnd)
	{
		ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>(true);
		yield return null;

		while (Array.Exists(systems, ps => ps != null && ps.IsAlive(true)))
			yield return null;

		if (_onEnd != null) _onEnd();
	}
}
