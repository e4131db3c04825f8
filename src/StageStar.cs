/*
 * Drives a row of three stage stars, each a pair of on and off child sprites found by name in
 * Awake. TurnOff shows every star in its off state with a scale pop, TurnOn lights the first
 * _count stars the same way, and Reset hides both sprites of every star.
 */
using UnityEngine;
using System.Collections.Generic;



public class StageStar : MonoBehaviour
{
	#region Constant variables
	
	private readonly int STAR_NUM = 3;
	
	#endregion
	
	
	
	#region Member variables
	
	private List<StarInfo> starInfos = new List<StarInfo>();
	
	#endregion
	
	
	
	#region public functions

	public void TurnOff()
	{
		for (int i = 0; i < starInfos.Count; i++)
		{
			starInfos[i].TurnOff();
		}
	}

	/// <summary>
	/// Stars at index _count and beyond are left as they were, so TurnOff then TurnOn(2) leaves two
	/// stars lit and the third off.
	/// </summary>
	public void TurnOn(int _count)
	{
		for (int i = 0; i < _count; i++)
		{
			starInfos[i].TurnOn();
		}
	}

	public void Reset()
	{
		for (int i = 0; i < starInfos.Count; i++)
		{
			starInfos[i].Reset();
		}
	}
	
	#endregion
	
	
	
	#region MonoBehaviour functions

	private void Awake()
	{
		GameObject on = null;
		GameObject off = null;
		
		for (int i = 0; i < STAR_NUM; i++)
		{
			// Index i + 1 builds the names SprStarOn01 to SprStarOn03 and SprStarOff01 to
			// SprStarOff03.
			on = transform.FindChild(string.Format("SprStarOn0{0}", i + 1)).gameObject;
			off = transform.FindChild(string.Format("SprStarOff0{0}", i + 1)).gameObject;
			starInfos.Add(new StarInfo(on, off));
		}
	}
			
	#endregion



	#region class StarInfo
	
	private class StarInfo
	{
		private GameObject on;
		private GameObject off;
		
		private TweenScale onScale;
		private TweenScale offScale;



		public StarInfo(GameObject _on, GameObject _off)
		{
			on = _on;
			off = _off;
			
			onScale = on.GetComponent<TweenScale>();
			offScale = off.GetComponent<TweenScale>();
		}

		public void Reset()
		{
			on.SetActive(false);
			off.SetActive(false);			
		}
		
		public void TurnOn()
		{
			on.SetActive(true);
			onScale.enabled = true;
			// ResetToBeginning before PlayForward restarts the pop even if the tween has already
			// run.
			onScale.ResetToBeginning();
			onScale.PlayForward();
			
			off.SetActive(false);
		}
		
		public void TurnOff()
		{
			off.SetActive(true);
			offScale.enabled = true;
			offScale.ResetToBeginning();
			offScale.PlayForward();

			on.SetActive(false);
		}
	}
	
	#endregion
}
