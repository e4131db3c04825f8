/*
 * Blinks a sprite forever after an initial delay by appending each eyeStats suffix to the sprite
 * name captured in Awake and holding it for the matching durations entry.
 */
using UnityEngine;
using System.Collections;

public class UiSpriteEyeAni : MonoBehaviour {

#region Inspector variables
	
	public float delay;
	
	/// <summary>
	/// With the defaults one cycle lasts 1.3 + 0.12 + 2 + 0.12 + 3 + 0.12 = 6.66 s; eyeStats needs
	/// at least as many entries as durations.
	/// </summary>
	public float[] durations = new float[] { 1.3f, 0.12f, 2, 0.12f, 3, 0.12f };
	public string[] eyeStats = new string[] { "", "_Close", "", "_Close", "", "_Close" };
	
#endregion

#region Member variables

	private string spriteName;

	private UISprite sprAni;

#endregion

#region MonoBehaviour functions

	private void Awake () {

		sprAni = gameObject.GetComponent<UISprite>();
		spriteName = sprAni.spriteName;
	}

	private void Start () {

		StartCoroutine(StartAni());
	}

#endregion

	IEnumerator StartAni()	{
		
		yield return new WaitForSeconds(delay);
		
		while (true) { yield return DoSpriteAni(); }
	}
	
	IEnumerator DoSpriteAni()	{

		int i = 0;
		while (i < durations.Length)
		{
			sprAni.spriteName = spriteName + eyeStats[i];
			yield return new WaitForSeconds(durations[i]);
			i++;
		}
	}
}
