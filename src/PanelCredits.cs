/*
 * Credits panel whose close button tweens it away. Holding the skip button runs game time at 5x
 * speed, and releasing it puts the speed back to 1.
 */
using UnityEngine;
using DG.Tweening;

public class PanelCredits : BasePanel
{
	[SerializeField] private UIButton			btnClose;
	
	// MONOBEHAVIOR
	public override void Close()
	{
		DestroyWithTween();
	}
	
	protected override void InitPanel()
	{
		EventDelegate.Set( btnClose.onClick, OnClick_Close );
		base.InitPanel();
	}

	private void OnClick_Close()
	{
		Close();
	}

	public void OnPress_BtnSkip()
	{
		Time.timeScale = 5f;
	}

	public void OnRelease_BtnSkip()
	{
		Time.timeScale = 1f;
	}
}
