/*
 * Shows a panel whose close button tweens it away, while its play button clears the panel history
 * and removes it at once.
 */
using UnityEngine;
using DG.Tweening;

public class PanelClearAll : BasePanel
{
	public override void Close()
	{
		DestroyWithTween();
	}

	public override void LazyStart()
	{
		base.LazyStart();
		PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
	}
	
	public void OnClick_Close()
	{
		Close();
	}
	
	public void OnClick_Play()
	{
		ClearHistory();
		DestroyWithoutTween();
	}
}
