/*
 * Init subscribes to quality changes and applies the current quality; each change then shows or
 * hides every registered decoration.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The track's decoration objects; below normal quality they are hidden.
/// </summary>
public class DecoControl : SingletonMB2<DecoControl>
{
	List<GameObject> decos = new List<GameObject>();

	public void Init()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
		Apply(G.gameQuality);
	}

	public void Add(GameObject _deco)
	{
		if (_deco != null)
			decos.Add(_deco);
	}

	void OnChangeGameQuality(EUIEvent _e)
	{
		Apply(_e.quality);
	}

	void Apply(float _quality)
	{
		// Destroyed Unity objects compare equal to null, so they are pruned before SetActive is
		// called.
		decos.RemoveAll(e => e == null);
		for (int i = 0; i < decos.Count; i++)
			decos[i].SetActive(_quality >= UserStorage.QUALITY_NORMAL);
	}
}
