// Flashes a model white for a moment (the stage map boss when the cubie stone hits it).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WhiteColorChanger : MonoBehaviour
{
	private List<Material> materials = null;
	private List<Color> originColors = null;

	public void Play(float _duration)
	{
		if (null == materials)
		{
			materials = new List<Material>();
			originColors = new List<Color>();
			foreach (Renderer _r in GetComponentsInChildren<Renderer>())
			{
				materials.Add(_r.material);
				originColors.Add(_r.material.color);
			}
		}
		StopAllCoroutines();
		StartCoroutine(Flash(_duration));
	}

	// white at half time, back to the own colors at the end
	IEnumerator Flash(float _duration)
	{
		float _time = 0f;
		while (_time < _duration)
		{
			_time += Time.deltaTime;
			SetWhite(Mathf.PingPong(2f * _time / _duration, 1f));
			yield return null;
		}
		SetWhite(0f);
	}

	void SetWhite(float _rate)
	{
		for (int i = 0; i < materials.Count; i++)
		{
			materials[i].color = Color.Lerp(originColors[i], Color.white, _rate);
		}
	}
}
