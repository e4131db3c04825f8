// The crazy route's progress: one step per stage to clear, lit up to the stages already cleared.
using System.Collections.Generic;
using UnityEngine;

public class ProgressState_Crazy : MonoBehaviour
{
	[SerializeField] private List<UISprite> steps = null;
	[SerializeField] private string spriteOn = "Crazy_Step_On";
	[SerializeField] private string spriteOff = "Crazy_Step_Off";

	public void Init(int _stageToClear)
	{
		// stages of a crazy chapter are numbered chapter*10 + 1, + 2 …
		int _cleared = null != G.LOBBY_CRA.stage ? (G.LOBBY_CRA.stage.id - 1) % 10 : 0;
		Init(_stageToClear, _cleared);
	}

	public void Init(int _stageToClear, int _progress)
	{
		for (int i = 0; i < steps.Count; i++)
		{
			NGUITools.SetActive(steps[i].gameObject, i < _stageToClear);
			steps[i].spriteName = (i < _progress) ? spriteOn : spriteOff;
		}
	}
}
