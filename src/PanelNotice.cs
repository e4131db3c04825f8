/// <summary>
/// Shows a notice image downloaded from the notice's path, with an optional check toggle and a link
/// button shown only when the notice has a link; the opening tween starts once the texture request
/// completes.
/// </summary>
public class PanelNotice : BasePanel
{
	#region Serialize Fields
	public		UIWidget			widCheck		= null;
	public		UIWidget			widLink			= null;
	public		UIToggle			btnCheck		= null;
	public		UIButton			btnLink			= null;
	public		UITexture			sprTexture		= null;
	#endregion

	#region Private 
	private		DNotice				info			= null;
	#endregion

	#region Public 
	public override void Close()
	{
		DestroyWithTween();
	}
	#endregion

	protected override void InitPanel()
	{
		autoStartTween = false;
		base.InitPanel();
	}

	public void Init(DNotice _info, bool _useCheck)
	{
		info = _info;

		NGUITools.SetActive(widCheck.gameObject, _useCheck);
		NGUITools.SetActive(widLink.gameObject, info.hasLink);

		RequestUtil.Texture(info.downloadPath, sprTexture, Init_Complete);
	}
	// 데이터 입력이 끝난 다음 Tween 처리
	private void Init_Complete()
	{
		StartTweenDelay(() =>
		{
			return;
		});
	}
	
	#region Event Listner
	// 닫기
	public void OnClickClose()
	{
		Close();
	}
	// 체크
	public void OnClickCheck()
	{
		// Toggles the block state of this notice's id in G.NOTICE.
		G.NOTICE.ToggleBlock(info.id);
	}
	// 링크이동
	public void OnClickLink()
	{
		if (info.hasLink)
		{
			UnityEngine.Application.OpenURL(info.linkUrl);
		}
	}
	#endregion
}
