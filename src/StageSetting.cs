using System;
using UnityEngine;

/// <summary>
/// Settings of the stage being played, read from the track record and kept on the _Track root:
/// weather, lap count, music and ambient loop. The weather effect is made hidden and shown when the race begins.
/// </summary>
public class StageSetting : MonoBehaviour
{
	public TYPE_WEATHER weather;
	public int lapCount = 1;
	public string bgmName;
	public AMBIENT_SOUND_TYPE ambientSoundType;
	// The stage music source (SoundManager).
	[NonSerialized]
	public GameObject bgm;

	GameObject weatherEffect;

	public void CreateWeatherEffect()
	{
		if (weather == TYPE_WEATHER.none || weatherEffect != null)
			return;

		GameObject prefab = Resources.Load<GameObject>("GameKit/Weather/P_Weather_" + weather);
		if (prefab == null)
			return;

		weatherEffect = ResourceUtil.Instantiate(prefab, transform);
		weatherEffect.SetActive(false);
	}

	public void UpdateWeather()
	{
		if (weatherEffect != null)
			weatherEffect.SetActive(true);
	}
}
