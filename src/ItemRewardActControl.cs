using System.Collections.Generic;
using UnityEngine;

public class ItemRewardActControl : MonoBehaviour
{
	//---------------------------- Field -------------------------------
	[SerializeField] private int actCount = 10;

	[SerializeField] private float minDistToFirstTarget = 1.0f;
	[SerializeField] private float maxDistToFirstTarget = 1.0f;

	[SerializeField] private float minDurationFirstTarget = 1.0f;
	[SerializeField] private float maxDurationFirstTarget = 1.0f;

	[SerializeField] private float durationFinalTarget = 1.0f;
	[SerializeField] private float finalStartDelay = 0.5f;

	private int actItemCount;
	private int itemCount;
	private TYPE_REWARD rewardType;

	private List<ItemRewardAct> actList;
	
	private System.Action onEnd = () => {};

	//---------------------------- UI Event ----------------------------
	public void Play( TYPE_REWARD _rewardType, int _itemCount, Vector3 _finalTargetPos, System.Action _onEnd )
	{
		rewardType = _rewardType;
		itemCount = _itemCount;
		onEnd = _onEnd;

		actItemCount = GetActItemCount( _itemCount );

		if( actItemCount == 0 )
		{
			HideAll();
			actItemCount = 1;
			OnEnd_ItemRewardAct();
			return;
		}

		Act( _rewardType, _finalTargetPos );
	}

	//---------------------------- Init -------------------------------
	private void Awake()
	{
		InitActs_Temp();
	}

	private void InitActs_Temp()
	{
		actList = new List<ItemRewardAct>();
		GameObject obj = ResourceUtil.Load<GameObject>("LobbyKit/UI/ItemRewardAct");
		ItemRewardAct act = null;
		for( int i = 0; i < actCount; i++ )
		{
			act = ResourceUtil.Instantiate( obj ).GetComponent<ItemRewardAct>();
			act.transform.parent = transform;
			act.transform.localPosition = Vector3.zero;
			act.transform.localScale = Vector3.one;

			actList.Add( act );
		}

		HideAll();
	}
	
	//---------------------------- Logic ------------------------------
	private List<int> GetItemCountPerActList()
	{
		List<int> itemCountList = new List<int>();

		int perCount = itemCount / actItemCount;

		for( int i = 0 ; i < actItemCount ; i++ )
		{
			if( i == actItemCount - 1 )
			{
				int count = itemCount - ( actItemCount - 1 ) * perCount;
				itemCountList.Add( count );
			}
			else
			{
				itemCountList.Add( perCount );
			}
		}

		return itemCountList;
	}
	
	private void Act( TYPE_REWARD _rewardType, Vector3 _finalTargetPos )
	{
		HideAll();

		Vector3 firstTargetPos = Vector3.zero;
		float firstDuration = 0.0f;
		Vector3 finalTargetPos = Vector3.zero;

		// Item 개수를 중간 연출용 프리팹 개수만큼 나눠서 Act를 한다. 
		List<int> itemCountPerActList = GetItemCountPerActList();

		Vector3 beginPos = transform.position;

		for( int i = 0; i < actItemCount; i++ )
		{
			finalTargetPos = Random.insideUnitCircle.normalized;
			firstTargetPos = beginPos + finalTargetPos * Random.Range( minDistToFirstTarget, maxDistToFirstTarget );
			firstTargetPos.z = 0f;
			firstDuration = Random.Range( minDurationFirstTarget, maxDurationFirstTarget );

			NGUITools.SetActive( actList[i].gameObject, true );
			actList[i].Init( itemCountPerActList[i], _rewardType, firstTargetPos, firstDuration, _finalTargetPos, durationFinalTarget, finalStartDelay, OnEnd_ItemRewardAct );
		}
	}

	private void OnEnd_ItemRewardAct()
	{
		actItemCount--;

		if( actItemCount == 0 )
		{
			if( rewardType == TYPE_REWARD.cube )
			{
				G.DispatchEvent( EventCreator.EndSkillRewardActGem() );
			}
			else if( rewardType == TYPE_REWARD.coin )
			{
				G.DispatchEvent( EventCreator.EndSkillRewardActCoin() );
			}

			onEnd();
		}
	}

	private void HideAll()
	{
		for( int i = 0; i < actList.Count; i++ )
		{
			NGUITools.SetActive( actList[i].gameObject, false );
		}
	}

	private int GetActItemCount( int _itemCount )
	{
		if( _itemCount < actList.Count )
		{
			return _itemCount;
		}

		return actList.Count;
	}

	void Update()
	{
#if UNITY_EDITOR
		if( Input.GetKeyDown( KeyCode.Alpha1 ))
		{
			Play( TYPE_REWARD.coin, actList.Count, Vector3.zero, () => {} );
		}	
#endif
	}
}
