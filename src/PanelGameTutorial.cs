// A lobby tutorial popup (Scene/Panels/Tutorial/PanelUITutoStage_XXXX): its pages one by one; the last
// tap closes it and runs the end callback.
using System;
using UnityEngine;

public class PanelGameTutorial : BasePanel
{
	[SerializeField] private GameObject[] pages = null;
	[SerializeField] private UIButton btnNext = null;

	private int curPage = 0;
	private Action onEnd = () => { };

	public void SetEndCallback(Action _onEnd)
	{
		onEnd = _onEnd;
	}

	public override void Close()
	{
		DestroyWithTween();
		Action _onEnd = onEnd;
		onEnd = () => { };
		_onEnd();
	}

	protected override void InitPanel()
	{
		base.InitPanel();
		EventDelegate.Set(btnNext.onClick, OnClick_Next);
		ShowPage();
	}

	void ShowPage()
	{
		for (int i = 0; i < pages.Length; i++)
		{
			NGUITools.SetActive(pages[i], i == curPage);
		}
	}

	void OnClick_Next()
	{
		if (++curPage < pages.Length)
			ShowPage();
		else
			Close();
	}
}
