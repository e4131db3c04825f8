/*
 * Abstract base for reward confirmation popups: InitPanel disables the automatic tween and binds
 * the close button, and Init fills the item info, icon and amount once the tween delay elapses.
 * Subclasses can override Init and OnClick_Close.
 */
using UnityEngine;

public abstract class PanelRewardConfirmBase : BasePanel
{
	#region Serialize Fields
	[SerializeField] protected		UIButton			btnClose			= null;
	[SerializeField] protected		ItemInfo			itemInfo			= null;
	[SerializeField] private		UISprite			imgRewardIcon		= null;
	[SerializeField] private		UILabel				lbRewardNum			= null;
	#endregion

	#region Public Functions
	public override void Close()
	{
		DestroyWithTween();
	}

	/// <summary>
	/// Each widget is skipped when unassigned; "N0" adds group separators and no decimals, e.g.
	/// 12345 shows as "12,345" under an English culture.
	/// </summary>
	public virtual void Init(DReward _reward)
	{
		StartTweenDelay(() =>
		{
			// 아이템 설정
			if (null != itemInfo) { itemInfo.Init(_reward); }

			// 아이템 이미지 설정
			if (null != imgRewardIcon) { imgRewardIcon.spriteName = _reward.icon; }

			// 아이템 개수 표시
			if (null != lbRewardNum) { lbRewardNum.text = _reward.amount.ToString("N0"); }
		});
	}
	#endregion

	#region Protected Functions
	protected override void InitPanel()
	{
		autoStartTween = false;
		EventDelegate.Set(btnClose.onClick, OnClick_Close);

		base.InitPanel();
	}
	#endregion

	protected virtual void OnClick_Close() { Close(); }

	/// <summary>
	/// Reports the close button's own active flag, ignoring its parents.
	/// </summary>
	protected bool IsCloseBtnEnabled()
	{
		return btnClose.gameObject.activeSelf;
	}

	private void CheckField()
	{
		if (null == btnClose)		{ Debug.LogError("btnClose is null"); }
		if (null == imgRewardIcon)	{ Debug.LogError("imgRewardIcon is null"); }
		if (null == lbRewardNum)	{ Debug.LogError("lbRewardNum is null"); }
	}
}
