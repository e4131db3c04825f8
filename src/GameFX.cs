using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game effects (object "_GamePlayFX"): its effect prefabs are pooled for the run, and the
/// preloader warms them up with one copy each.
/// </summary>
public class GameFX : MonoBehaviour
{
	public GameObject[] fxList;
	public int poolSize = 2;

	public void Init()
	{
		for (int i = 0; i < fxList.Length; i++)
			if (fxList[i] != null)
				fxList[i].CreatePool(poolSize);
	}

	public List<GameObject> Instantiate()
	{
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < fxList.Length; i++)
			if (fxList[i] != null)
				list.Add(fxList[i].Spawn(transform));
		return list;
	}
}
