using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Greys out models (locked cars and pets) with grey copies of their materials, and puts the
/// originals back.
/// </summary>
public class MaterialColorManager : SingletonMB<MaterialColorManager>
{
	private Dictionary<Renderer, Material[]> originals = new Dictionary<Renderer, Material[]>();

	/// <summary>
	/// Forgets the renderers of the scene before.
	/// </summary>
	public void Init()
	{
		originals.Clear();
	}

	public void ChangeIntoGrey(GameObject _model)
	{
		foreach (Renderer r in _model.GetComponentsInChildren<Renderer>(true))
		{
			if (originals.ContainsKey(r))
				continue;

			Material[] source = r.sharedMaterials;
			originals.Add(r, source);

			Material[] greys = new Material[source.Length];
			for (int i = 0; i < source.Length; i++)
			{
				if (source[i] == null) continue;
				greys[i] = new Material(source[i]);
				Color c = greys[i].color;
				float l = (c.r * 0.299f + c.g * 0.587f + c.b * 0.114f) * 0.5f;
				greys[i].color = new Color(l, l, l, c.a);
			}
			r.sharedMaterials = greys;
		}
	}

	public void RevertMaterial(GameObject _model)
	{
		foreach (Renderer r in _model.GetComponentsInChildren<Renderer>(true))
		{
			Material[] source;
			if (originals.TryGetValue(r, out source))
			{
				r.sharedMaterials = source;
				originals.Remove(r);
			}
		}
	}
}
