using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's shared sounds, made for the car when a run starts (prefab
/// Sound/InGameSfxRepository, else made here): combo sounds by combo count, from Sound/SFX/SFX_Combo&lt;n&gt;.
/// </summary>
public class InGameSfxRepositoryBase : SoundRepositoryBase
{
	public GameObject[] comboSfx = new GameObject[0];

	public static InGameSfxRepositoryBase Create()
	{
		GameObject prefab = Resources.Load<GameObject>("Sound/InGameSfxRepository");
		GameObject go = prefab != null ? ResourceUtil.Instantiate(prefab) : new GameObject("InGameSfxRepository");
		InGameSfxRepositoryBase repo = go.GetComponent<InGameSfxRepositoryBase>();
		return repo != null ? repo : go.AddComponent<InGameSfxRepositoryBase>();
	}

	protected override void InitAllPool()
	{
		soundPrefabList = new Dictionary<int, GameObject[]>();
		if (comboSfx.Length > 0)
			return;

		List<GameObject> list = new List<GameObject>();
		for (int i = 1; i <= 5; i++)
		{
			GameObject prefab = Resources.Load<GameObject>("Sound/SFX/SFX_Combo" + i);
			if (prefab == null)
			{
				// A silent stand-in, kept out of the scene as a template.
				prefab = new GameObject("SFX_Combo" + i);
				prefab.AddComponent<AudioSource>();
				prefab.transform.parent = transform;
				prefab.SetActive(false);
			}
			list.Add(prefab);
		}
		comboSfx = InitPool(list.ToArray(), DEFAULT_SIZE);
	}

	// Higher combos play the higher sounds; beyond the last, the last.
	public GameObject GetComboSfxPrefab(int _combo)
	{
		return comboSfx[Mathf.Clamp(_combo - 1, 0, comboSfx.Length - 1)];
	}
}
