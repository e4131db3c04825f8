using System.Collections;
using UnityEngine;

/// <summary>
/// A timed particle gimmick: once started (at race start, or by a trigger sign) its particles play for
/// `duration` every `interval` seconds of game time.
/// </summary>
public class ParticleTimer : MonoBehaviour
{
	public bool autoStart = true;
	public float delay;
	public float interval = 3f;
	public float duration = 1.5f;

	bool started;

	public void LazyStart()
	{
		if (started)
			return;
		started = true;
		StartCoroutine(Loop());
	}

	IEnumerator Loop()
	{
		ParticleSystem[] list = GetComponentsInChildren<ParticleSystem>(true);
		yield return new CTSWaitForSeconds(delay);
		while (true)
		{
			for (int i = 0; i < list.Length; i++) list[i].Play();
			yield return new CTSWaitForSeconds(duration);
			for (int i = 0; i < list.Length; i++) list[i].Stop();
			yield return new CTSWaitForSeconds(Mathf.Max(0.1f, interval - duration));
		}
	}
}
