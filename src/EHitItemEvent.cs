using UnityEngine;

/// <summary>
/// The car picked up an item (coin, score, battery, field item or a pickable by its id).
/// </summary>
public class EHitItemEvent : EventBase
{
	public TYPE_ITEM itemType;
	public Vector3 pos;
	public int tid;
}
