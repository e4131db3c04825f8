/*
 * Animates one reward icon in two legs: first to a nearby point, then after a pause to a final
 * point. At the end it adds coins or cubes equal to perCount and calls onEnd. For each leg the
 * icon is reparented under that leg's tween object at zero offset, so moving the tween object
 * moves the icon. Awake records the icon's home parent and local position, and Init puts the icon
 * back there before every play, so one instance can be played many times. The two position tweens
 * are chained through their finish callbacks, with a coroutine delay in between.
 */
using System.Collections;
using UnityEngine;

public class ItemRewardAct : MonoBehaviour
{
	//--------------------------- Field ------------------------------
	[SerializeField] private UISprite icon;
	[SerializeField] private TweenPosition tweenPosToFirst;
	[SerializeField] private TweenPosition tweenPosToFinal;
	[SerializeField] private TweenScale tweenScaleToFirst;
	[SerializeField] private TweenScale tweenScaleToFinal;

	/// <summary>
	/// World position the first leg starts from, read again on each Init.
	/// </summary>
	private Vector3 beginPos = Vector3.zero;
	private Transform iconParent;
	private Vector3 iconLocalPos = Vector3.zero;

	/// <summary>
	/// Amount of currency this icon adds when it lands.
	/// </summary>
	private int perCount;
	private TYPE_REWARD rewardType;
	private Vector3 finalTargetPos = Vector3.zero;
	private float finalDuration;
	/// <summary>
	/// Seconds to wait between the two legs.
	/// </summary>
	private float finalStartDelay; 

	/// <summary>
	/// No-op default so an arrival before Init has nothing to call.
	/// </summary>
	private System.Action onEnd = () => {};

	// 내부에서 값이 정해지니깐 Init에서 초기화
	public void Init( int _perCount ,TYPE_REWARD _rewardType, Vector3 _firstTargetPos, float _firstDuration, Vector3 _finalTargetPos, float _finalDuration, float _finalStartDelay, System.Action _onEnd )
	{
		// Without this reset the icon would still sit under the final tween from the last play,
		// and beginPos would be the old end point.
		icon.transform.parent = iconParent;
		icon.transform.localPosition = iconLocalPos;
		beginPos = icon.transform.position;
		
		perCount = _perCount;
		rewardType = _rewardType;
		onEnd = _onEnd;

		InitIcon();

		// These are stored because the final leg starts later from OnArriveAtFirstTarget.
		finalTargetPos = _finalTargetPos;
		finalDuration = _finalDuration;
		finalStartDelay = _finalStartDelay;

		TweenPosToFirstTarget( _firstTargetPos, _firstDuration );
	}
	
	//--------------------------- Init ------------------------------
	private void Awake()
	{
		// Read before any reparenting, so these are the icon's rest place from the prefab.
		iconParent = icon.transform.parent;
		iconLocalPos = icon.transform.localPosition;
		InitTween();
	}

	private void InitIcon()
	{
		icon.spriteName = GetIconSpriteName();
	}

	private string GetIconSpriteName()
	{
		string spriteName = string.Empty;

		// Reward types not listed here get an empty sprite name.
		switch( rewardType )
		{
			case TYPE_REWARD.coin : spriteName = "Icon_Coin"; break;
			case TYPE_REWARD.cube : spriteName = "Icon_Gem"; break;
			case TYPE_REWARD.bube : spriteName = "Icon_BlackGem"; break;
			case TYPE_REWARD.key1 : spriteName = "Icon_KeyAdventure"; break;
			case TYPE_REWARD.key2 : spriteName = "Icon_KeyCrazy"; break;
			case TYPE_REWARD.key3 : spriteName = "Icon_KeyRace"; break;
			case TYPE_REWARD.revive : spriteName = "Icon_Revive"; break;
			case TYPE_REWARD.booster1 : spriteName = "Icon_Booster01"; break;
			case TYPE_REWARD.booster2 : spriteName = "Icon_Booster02"; break;
			case TYPE_REWARD.booster3 : spriteName = "Icon_Booster03"; break;
		}

		return spriteName;
	}

	private void InitTween()
	{
		// worldSpace makes from and to world positions, matching beginPos and the targets passed
		// in.
		tweenPosToFirst.worldSpace = true;
		// Disabled so neither tween plays until it is started explicitly.
		tweenPosToFirst.enabled = false;
		// Finishing the first leg starts the second, and finishing the second ends the act.
		tweenPosToFirst.SetOnFinished(OnArriveAtFirstTarget);

		tweenPosToFinal.worldSpace = true;
		tweenPosToFinal.enabled = false;
		tweenPosToFinal.SetOnFinished(OnArriveAtFinalTarget);

		tweenScaleToFirst.enabled = false;
		tweenScaleToFinal.enabled = false;
	}
	
	//--------------------------- Logic ------------------------------
	private void TweenPosToFirstTarget( Vector3 _targetPos, float _duration )
	{
		// The icon follows the tween object; its scale is reset because the scale tweens also act
		// on these objects.
		icon.transform.parent = tweenPosToFirst.transform;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one;

		PlayTweenPos( tweenPosToFirst, beginPos, _targetPos, _duration );
		PlayTweenScale( tweenScaleToFirst, _duration );
	}

	private void TweenPosToFinalTarget( Vector3 _targetPos, float _duration )
	{
		icon.transform.parent = tweenPosToFinal.transform;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one;

		// Starts from where the first tween object stopped, so the second leg continues from the
		// first one's end.
		PlayTweenPos( tweenPosToFinal, tweenPosToFirst.transform.position, _targetPos, _duration );
		PlayTweenScale( tweenScaleToFinal, _duration );
	}

	private void PlayTweenPos( TweenPosition _tweenPos, Vector3 _from, Vector3 _to, float _duration )
	{
		_tweenPos.enabled = true;
		
		// ResetToBeginning comes before the new from, to and duration, and PlayForward then runs
		// the tween from the start.
		_tweenPos.ResetToBeginning();
		_tweenPos.from = _from;
		_tweenPos.to = _to;
		_tweenPos.duration = _duration;

		_tweenPos.PlayForward();
	}

	private void PlayTweenScale( TweenScale _tweenScale, float _duration )
	{
		_tweenScale.enabled = true;
		
		_tweenScale.ResetToBeginning();
		_tweenScale.duration = _duration;

		_tweenScale.PlayForward();
	}

	private void OnArriveAtFirstTarget()
	{
		// Stopping both first-leg tweens keeps them from changing the icon during the delay and
		// the second leg.
		tweenPosToFirst.enabled = false;
		tweenScaleToFirst.enabled = false;

		// StartCoroutine needs this GameObject to be active, and WaitForSeconds counts scaled game
		// time.
		StartCoroutine( DoAfterDelay( () => { TweenPosToFinalTarget( finalTargetPos, finalDuration ); }, finalStartDelay ) );
	}	

	private void OnArriveAtFinalTarget()
	{
		tweenPosToFinal.enabled = false;
		tweenScaleToFinal.enabled = false;

		// Only coin and cube rewards change a balance on arrival; other types only signal the end.
		if( rewardType == TYPE_REWARD.coin )
		{
			G.DispatchEvent( EventCreator.AddCoin( perCount ));
		}
		else if( rewardType == TYPE_REWARD.cube )
		{
			G.DispatchEvent( EventCreator.AddCube( perCount ));
		}

		onEnd();
	}

	private IEnumerator DoAfterDelay( System.Action _do, float _delay )
	{
		yield return new WaitForSeconds( _delay );
		_do();
	}
	
}
