/*
 * Displays a single random box reward in one ItemInfo, filled once the open tween delay ends, with
 * a close button that tweens the panel out.
 */
using UnityEngine;

/// <summary>
/// 랜덤 박스 획득 결과 패널.
/// </summary>
public class PanelRandomBoxPurchaseResult: BasePanel
{
	[SerializeField] private UIButton		btnClose	= null;
	[SerializeField] private ItemInfo		itemInfo	= null;
	
	/////////////////////////////////////////////////////////////////////////////////////////
	// public

	public override void Close()
	{
		DestroyWithTween();
	}
	
	public void Init( DReward _rewardData )
	{
		StartTweenDelay( ()=>
						{
							// The reward is not kept in a field, so the panel has no way to refill
							// itself later.
							itemInfo.Init( _rewardData );
						} );
	}

	
	/////////////////////////////////////////////////////////////////////////////////////////
	// virtule

	protected override void InitPanel()
	{
		autoStartTween = false;
		
		EventDelegate.Set( btnClose.onClick, OnClick_Close );
		
		base.InitPanel();
	}
	
	
	
	/////////////////////////////////////////////////////////////////////////////////////////
	// private
	
	/// <summary>
	/// 닫기 버튼 클릭시 호출됨
	/// </summary>
	private void OnClick_Close()
	{
		Close();
	}
}
