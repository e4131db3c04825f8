/*
 * Asks the player for a review: the link button opens a localized review URL and closes the panel,
 * and Close runs onClose after starting the destroy tween.
 */
using UnityEngine;

public class PanelReviewInduction : BasePanel
{
	#region Serialize Fields
	[SerializeField] private		UIButton			btnLink			= null;
	[SerializeField] private		UIButton			btnClose		= null;
	#endregion

	#region Private Variables
	private		string				_linkUrl		= string.Empty;
	/// <summary>
	/// Starts as a no-op because Init assigns the caller's callback only inside the tween-delay
	/// callback, so an earlier Close still has something to invoke.
	/// </summary>
	private		System.Action		onClose			= () => { };
	#endregion

	#region Publice Fucntions
	public override void Close()
	{
		DestroyWithTween();
		onClose();
	}

	public void Init(System.Action _onClose)
	{
		StartTweenDelay(() =>
		{
			onClose = _onClose;
		});
	}
	#endregion

	#region Overrides
	protected override void InitPanel()
	{
		autoStartTween = false;

		EventDelegate.Set(btnLink.onClick, OnClick_Link);
		EventDelegate.Set(btnClose.onClick, Close);

		base.InitPanel();
	}
    #endregion

    #region OnClick
    private void OnClick_Link()
	{
		_linkUrl = Localization2.Get("@LINK_REVIEW_AOS");
		Application.OpenURL(_linkUrl);
		Close();
	}
    #endregion
}
