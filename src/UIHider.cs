/*
 * Fades every UIRect under this object in or out together, with an iTween value tween from 0 to 1
 * or 1 to 0 that scales each rect's alpha recorded at Awake. It is attached at runtime through
 * Init. Show and Hide cancel any running fade first, and Hide does nothing when already hidden.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIHider : MonoBehaviour
{
	#region Member variables

	private List<UIRect> hideTargetList;
	/// <summary>
	/// Alpha at Awake is the full-visibility reference; a rect at 0.5 drops to 0.25 at tween value
	/// 0.5.
	/// </summary>
	private Dictionary<UIRect, float> orginAlphaValues = new Dictionary<UIRect, float>();

	#endregion



	#region public functions

	public static UIHider Init(Transform _target)
	{
		return _target.gameObject.AddComponent<UIHider>();
	}

	public void Show(float _duration)
	{
		Stop();
		
		iTween.ValueTo(gameObject, iTween.Hash("name", "Tween_Show", "from", 0, "to", 1, "time", _duration, "easetype", "linear", "onupdate", "OnUpdateTween", "onupdatetarget", gameObject));
	}

	public void Hide(float _duration)
	{
		if (IsHide())
		{
			return;
		}
		Stop();
		
		iTween.ValueTo(gameObject, iTween.Hash("name", "Tween_Hide", "from", 1, "to", 0, "time", _duration, "easetype", "linear", "onupdate", "OnUpdateTween", "onupdatetarget", gameObject));
	}
	
	#endregion



	#region MonoBehaviour functions

	private void Awake()
	{
		hideTargetList = new List<UIRect>(GetComponentsInChildren<UIRect>());
		for (int i = 0; i < hideTargetList.Count; i++)
		{
			orginAlphaValues.Add(hideTargetList[i], hideTargetList[i].alpha);
		}
	}

	private void OnDestroy()
	{
		Stop();
	}

	#endregion



	#region private functions
	
	private bool IsHide()
	{
		// Hidden is judged by the first rect's alpha alone, and an empty list never counts as
		// hidden.
		return 0 < hideTargetList.Count && 0 == hideTargetList[0].alpha;
	}
	
	private void Stop()
	{
		iTween.StopByName(gameObject, "Tween_Show");
		iTween.StopByName(gameObject, "Tween_Hide");
	}

	private void OnUpdateTween(float _curValue)
	{
		for (int i = 0; i < hideTargetList.Count; i++)
		{
			float alpha = orginAlphaValues[hideTargetList[i]] * _curValue;
			hideTargetList[i].alpha = alpha;
		}
	}

	#endregion
}
