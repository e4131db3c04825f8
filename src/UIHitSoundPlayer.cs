/*
 * After Play, checks every frame which listed item sits at hitTarget's position on the x axis, the
 * y axis or both as configured. DispatchSoundEvent fires whenever the overlapping item differs
 * from the last one hit. Init supplies the items and the item treated as already hit, so that one
 * stays silent until another takes its place.
 */
using UnityEngine;
using System.Collections.Generic;



public abstract class UIHitSoundPlayer : MonoBehaviour
{
	#region Inspector variables

	[SerializeField]
	private Transform hitTarget;
	[SerializeField]
	private bool checkX;
	[SerializeField]
	private bool checkY;

	#endregion
	
	
	
	#region Member variables

	private bool play = false;
	private Transform hitItem;
	private List<Transform> itemList;

	#endregion



	#region public functions

	public void Init(List<Transform> _itemList, Transform _hitItem)
	{
		itemList = _itemList;
		hitItem = _hitItem;
	}
	
	public void Play()
	{
		play = true;
	}
	
	#endregion
	
	
	
	#region MonoBehaviour functions

	private void Update()
	{
		if (false == play)
		{
			return;
		}

		Transform overlapedItem = itemList.Find(e => IsInTarget(e.transform));
		if (null != overlapedItem && hitItem != overlapedItem)
		{
			DispatchSoundEvent();
			hitItem = overlapedItem;
		}
	}
	
	#endregion



	#region private functions
	
	protected abstract void DispatchSoundEvent();

	private bool IsInTarget(Transform _item)
	{
		if (false == _item.gameObject.activeSelf)
		{
			return false;
		}
		
		if (checkX && checkY)
		{
			return IsInTargetX(_item) && IsInTargetY(_item);
		}
		else if (checkX)
		{
			return IsInTargetX(_item);
		}
		else if (checkY)
		{
			return IsInTargetY(_item);
		}

		return false;
	}

	private bool IsInTargetX(Transform _item)
	{
		// Tolerances differ by axis, 0.1 world units on x and 0.3 on y; items 0.05 apart in x
		// count as overlapping.
		return Mathf.Abs(hitTarget.position.x - _item.position.x) < 0.1f;
	}

	private bool IsInTargetY(Transform _item)
	{
		return Mathf.Abs(hitTarget.position.y - _item.position.y) < 0.3f;
	}

	#endregion
}
