/*
 * Lets the player choose a nickname. Input is trimmed and its space runs are collapsed. It is
 * checked against a minimum UTF-8 byte length on every edit and on submit. A valid name is
 * URL-escaped and sent as a USER_NICK request. Both error widgets are hidden on init and on each
 * edit. The length error is raised by IsValid, and the bad-word error by a server reply whose "nc"
 * field is not "1".
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Text;

public class PanelNickname : BasePanel
{
	#region Serialize Fields
	[SerializeField] private UIButton btnClose = null;
	[SerializeField] private UIInput lblNick = null;
	[SerializeField] private UIButton btnSubmit = null;
	[SerializeField] private UIWidget widErrorLength = null;
    [SerializeField] private UIWidget widErrorBadWord = null;
    #endregion

    private void CheckField()
	{
		if (null == btnClose)	{ Debug.LogError("btnClose is null"); }
		if (null == lblNick)	{ Debug.LogError("lblNick is null"); }
		if (null == btnSubmit)	{ Debug.LogError("btnSubmit is null"); }
	}

	public override void Close()
	{
		DestroyWithTween();
	}

    protected override void InitPanel()
    {
        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(lblNick.onChange, OnChange_Nick);
        // Pressing enter in the input and clicking the submit button both go through
        // OnClick_Submit.
        EventDelegate.Set(lblNick.onSubmit, OnClick_Submit);
        EventDelegate.Set(btnSubmit.onClick, OnClick_Submit);
		HideErrorMessages();
        base.InitPanel();
    }

	private void HideErrorMessages()
	{
		NGUITools.SetActive(widErrorLength.gameObject, false);
        NGUITools.SetActive(widErrorBadWord.gameObject, false);
    }

	private string GetInput()
	{
		var nick = lblNick.value.Trim();
		// Example: "  ab   cd " is trimmed to "ab   cd", then the run of three spaces becomes one,
		// giving "ab cd".
		return Regex.Replace(nick, " {2,}", " ");
	}

	/// <summary>
	/// Returns false and reveals the length error below 6 UTF-8 bytes, but never hides it;
	/// OnChange_Nick clears errors first. Example: "abcde" is 5 bytes and fails, "abcdef" passes.
	/// </summary>
	private bool IsValid(string _nick)
	{
		// 닉네임은 한글기준 2글자, 영문기준 6글자(한글 3byte + 영문 1byte)
		if (Encoding.UTF8.GetByteCount(_nick) < 6)
		{
			NGUITools.SetActive(widErrorLength.gameObject, true);
			return false;
		}

		return true;
	}

	private void OnChange_Nick()
	{
		HideErrorMessages();
		var nick = GetInput();
		IsValid(nick);
	}

	private void OnClick_Submit()
	{
		var nick = GetInput();
		var isValid = IsValid(nick);
		if (isValid)
		{
			ProcRequest(nick);
		}
	}

	private void OnClick_Close()
	{
		Close();
	}

    private void ProcRequest(string _nick)
    {
		PopupControl.ToggleMiniLoadingPopup(true);

		DRequestParam param = new DRequestParam();
        param.Add("nick", WWW.EscapeURL(_nick));

        RequestUtil.Api(RequestUtil.RQ_TYPE.USER_NICK, param.ToForm(), ProcRequest_OnSuccess, ProcRequest_OnError);
    }

    private void ProcRequest_OnError(TYPE_ERROR_MSG _type)
    {
		// A failed request closes the panel instead of showing an error.
		PopupControl.ToggleMiniLoadingPopup(false);
        Close();
    }

    private void ProcRequest_OnSuccess(Dictionary<string, object> _json)
    {
		PopupControl.ToggleMiniLoadingPopup(false);

        var resultCode = _json["nc"].ToString();
        // Any value other than "1" keeps the panel open with the bad-word error; "1" closes it.
        if (resultCode != "1")
        {
            NGUITools.SetActive(widErrorBadWord.gameObject, true);
        }
        else
        {
            Close();
        }
    }
}
