/*
 * Shows the mail list. Once the opening tween delay elapses, it requests mail from the server and
 * parses the "items" array into list entries for messageList, toggling an empty notice. Server
 * replies are applied through DoAfterTweenCompleted, so UI changes wait for the tween. A failed
 * request hides the loading popup and destroys the panel. The panel also closes on ERROR_MSG_READ;
 * that listener is added in the tween callback and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelMessage : BasePanel
{
	#region Serialize Fields
	[SerializeField] private	UIButton		btnClose			= null;
	[SerializeField] private	GameObject		emptyMsgNotice		= null;
	[SerializeField] private	MessageList		messageList			= null;
	#endregion

	#region Public Functions

	public override void Close()
	{
		DestroyWithTween();
	}

	#endregion

	#region Overrides

	protected override void InitPanel()
	{
		// Cleared before base.InitPanel so the tween is started by StartTweenDelay below instead
		// of automatically.
		autoStartTween = false;
		base.InitPanel();

		StartTweenDelay(() =>
		{
			RequestMailInfo();
			CheckField();

			EventDelegate.Set(btnClose.onClick, OnClick_Close);

			G.ED.AddEventListener<EUIEvent>(CubieEventType.ERROR_MSG_READ, OnErrorMsgRead);
		});
	}

	#endregion

	private void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.ERROR_MSG_READ, OnErrorMsgRead);
		}
	}

	private void CheckField()
	{
		if (null == btnClose)	{ Debug.LogError("btnClose is null"); }
	}

	#region Parse
	private List<ScrollViewItemBase.DataBase> ParseMailInfo(Dictionary<string, object> _json)
	{
		var result = new List<ScrollViewItemBase.DataBase>();

		// Expects "items" to be present and a List<object>; element i becomes an entry with index
		// i wrapping a DMail, so three items give entries 0, 1 and 2.
		var dItems = _json["items"] as List<object>;
		for (var i = 0; i < dItems.Count; ++i)
		{
			var dItem = new ItemMessageList.Data(i);
			dItem._mailInfo = new DMail(dItems[i] as Dictionary<string, object>);
			result.Add(dItem);
		}

		return result;
	}
	#endregion

	#region Request
	private void RequestMailInfo()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		RequestUtil.Api(RequestUtil.RQ_TYPE.MAIL, OnSuccess_RequestMailInfo, OnError_RequestMailInfo);
	}
	private void OnError_RequestMailInfo(TYPE_ERROR_MSG _type)
	{
		DoAfterTweenCompleted(() =>
		{
			PopupControl.ToggleMiniLoadingPopup(false);
			LazyDestroy();
		});
	}
	private void OnSuccess_RequestMailInfo(Dictionary<string, object> _json)
	{
		DoAfterTweenCompleted(() =>
		{
			PopupControl.ToggleMiniLoadingPopup(false);

			var dItemList = ParseMailInfo(_json);

			messageList.Init(dItemList);

			// ParseMailInfo never returns null, so the notice shows exactly when the server sent
			// zero items.
			NGUITools.SetActive(emptyMsgNotice, dItemList.IsNullOrEmpty());
		});
	}
	#endregion

	#region Event
	private void OnErrorMsgRead(EUIEvent _e)								{ Close(); }
	#endregion

	#region OnClick
	private void OnClick_Close()											{ Close(); }
	#endregion
}
