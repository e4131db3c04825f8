using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the random boxes of a run give: one of the five power-ups.
/// </summary>
public class RandomBoxItemRepository : SingletonMB2<RandomBoxItemRepository>
{
	List<TYPE_ITEM> items = new List<TYPE_ITEM>();

	public void Init()
	{
		items.Clear();
		items.AddRange(new[] { TYPE_ITEM.fever, TYPE_ITEM.shield, TYPE_ITEM.score2x, TYPE_ITEM.magnet, TYPE_ITEM.giant });
	}

	// TYPE_RANDOM_ITEM 1..5 are fever..giant (TYPE_ITEM 1..5); random picks one of the list.
	public TYPE_ITEM Pick(TYPE_RANDOM_ITEM _type)
	{
		if (_type != TYPE_RANDOM_ITEM.random)
			return (TYPE_ITEM)_type;
		if (items.Count == 0)
			Init();
		return items[Random.Range(0, items.Count)];
	}
}
