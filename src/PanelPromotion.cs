/*
 * Promotes another app. Init binds the buttons and downloads the popup image, starting the opening
 * tween only after the download finishes. Download shows the loading popup. If the app is not yet
 * installed, it first reports the click to the server with the appid. In every case, including a
 * failed request, the flow ends in ProcRequest_End, which hides the loading popup, tracks the
 * click and opens the store page.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelPromotion : BasePanel
{
    #region Serialize Fields
    [SerializeField] private	UIButton		btnClose    = null;
    [SerializeField] private	UIButton		btnDownload	= null;
    [SerializeField] private	UITexture		sprTexture	= null;
    #endregion

    #region Member Variables
    private PromotionInfo info = null;
    #endregion

    #region Public Functions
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

	public void Init(PromotionInfo info)
	{
		this.info = info;

		EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnDownload.onClick, OnClick_Download);

		RequestUtil.Texture(info.imgPopup, sprTexture, Init_Complete);
    }

	// 데이터 입력이 끝난 다음 Tween 처리
	private void Init_Complete()
	{
		StartTweenDelay(() =>
		{
			return;
		});
    }

    #region OnClick
    private void OnClick_Close()
    {
        Close();
    }
    private void OnClick_Download()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        // Installed apps skip the server request and go straight to the store.
        if (!PromotionControl.IsInstalled(info))
        {
            ProcRequest();
            return;
        }

        ProcRequest_End();
    }
    #endregion

    private void ProcRequest()
    {
        DRequestParam param = new DRequestParam();
        param.Add("appid", info.appId);
        RequestUtil.Api(RequestUtil.RQ_TYPE.X_PROMOTION, param.ToForm(), ProcRequest_Complete, ProcRequest_Error);
    }

    private void ProcRequest_Error(TYPE_ERROR_MSG _type)
    {
        // A failure is only logged; the store page still opens.
        Debug.LogError(string.Format("[CUBIE::{0}] {1}:: {2}", nameof(PanelPromotion), nameof(ProcRequest_Error), _type));
        ProcRequest_End();
    }

    private void ProcRequest_Complete(Dictionary<string, object> _json)
    {
        ProcRequest_End();
    }

    private void ProcRequest_End()
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        AnalyticService.TrackPromotionClickDownload(info.appId);
        UnityUtil.OpenMarket(info.appId);
    }
}
