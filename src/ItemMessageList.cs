// A mailbox row: sender, message, the gift and the time left. The button reads a message or claims a
// gift (MAIL_READ); a claimed gift is shown in the mail reward popup.
using System.Collections.Generic;
using UnityEngine;

public class ItemMessageList : ScrollViewItemBase
{
	[SerializeField] private UILabel lblSender = null;
	[SerializeField] private UILabel lblMsg = null;
	[SerializeField] private UILabel lblRemain = null;
	[SerializeField] private WidReward reward = null;
	[SerializeField] private UIButton btnConfirm = null;

	private Data realData;

	/// <summary>
	/// The reward widget is hidden when the mail has no reward, and filled only when it has one.
	/// </summary>
	public override void SetData(DataBase _data)
	{
		base.SetData(_data);
		realData = _data as Data;
		DMail _mail = realData._mailInfo;

		lblSender.text = _mail.sender;
		lblMsg.text = Localization2.Get(_mail.msg);
		// remainTime is turned into a day count text by TimeUtil.
		lblRemain.text = TimeUtil.ConvertTimeToDay(_mail.remainTime);
		NGUITools.SetActive(reward.gameObject, null != _mail.reward);
		if (null != _mail.reward)
		{
			reward.Init(_mail.reward, true);
		}
	}

	void Awake()
	{
		EventDelegate.Set(btnConfirm.onClick, OnClick_Confirm);
	}

	/// <summary>
	/// The mini loading popup covers the request. Both the success and the error handler close it
	/// again.
	/// </summary>
	void OnClick_Confirm()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		DRequestParam _param = new DRequestParam();
		_param.Add("id", realData._mailInfo.id);
		RequestUtil.Api("MAIL_READ", _param.ToForm(), OnSuccess_Read, OnError_Read);
	}

	/// <summary>
	/// The reward popup opens only for a mail that has a reward. Every successful read then reports
	/// this row's dataID, so the list can act on that row.
	/// </summary>
	void OnSuccess_Read(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		DMail _mail = realData._mailInfo;
		if (null != _mail.reward)
		{
			PanelMsgReward _popup = PopupControl.OpenPopup(TYPE_POPUP.messageReward, gameObject) as PanelMsgReward;
			_popup.Init(_mail);
		}
		G.DispatchEvent(EventCreator.SuccessMsgRead(realData.dataID));
	}

	/// <summary>
	/// The error type is not used. Any failure just closes the loading popup and sends
	/// ErrorMsgRead.
	/// </summary>
	void OnError_Read(TYPE_ERROR_MSG _type)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		G.DispatchEvent(EventCreator.ErrorMsgRead());
	}

	public class Data : DataBase
	{
		public DMail _mailInfo;

		public Data(int _dataID) : base(_dataID)
		{
		}
	}
}
