/*
 * Confirmation popup whose buttons are wired in Awake. Close tweens it away. OK removes it at once
 * and then runs onClick_Cs, which does nothing unless a caller assigns it.
 */
using UnityEngine;
using DG.Tweening;

public class PanelCsConfirmAU : BasePanel
{
	[SerializeField] private UIButton			btnClose;

	[SerializeField] private UIButton			btnOk;
	
	public System.Action	onClick_Cs			= delegate {};

	// MONOBEHAVIOR
	public override void Close()
	{
		DestroyWithTween();
	}
	
	private void Awake()
	{
		EventDelegate.Set( btnClose.onClick, Close );
		EventDelegate.Set( btnOk.onClick, OnClick_Ok );
	}

	private void OnClick_Ok()
	{
		DestroyWithoutTween();
		onClick_Cs();
	}
}
