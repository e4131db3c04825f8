using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The obstacle sounds of the stage: obstacles register their sound types when the stage starts,
/// and the prefabs (Sound/SFX/SFX_&lt;type&gt;) are pooled for playing.
/// </summary>
public class ObstacleSfxRepository : SingletonMB2<ObstacleSfxRepository>
{
	Dictionary<SoundType, GameObject> sfxPrefabs = new Dictionary<SoundType, GameObject>();

	public void Init()
	{
		sfxPrefabs.Clear();
	}

	public void AddSfx(List<SoundType> _soundTypeList)
	{
		foreach (SoundType type in _soundTypeList)
		{
			if (type == SoundType.None || sfxPrefabs.ContainsKey(type))
				continue;
			GameObject prefab = Resources.Load<GameObject>("Sound/SFX/SFX_" + type);
			if (prefab != null)
				prefab.CreatePool_Sound(2);
			sfxPrefabs[type] = prefab;
		}
	}

	public GameObject GetSoundPrefab(SoundType _soundType)
	{
		GameObject prefab;
		return sfxPrefabs.TryGetValue(_soundType, out prefab) ? prefab : null;
	}
}
