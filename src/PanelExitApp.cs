/*
 * Exit confirmation panel. While its opening tween plays it asks UDWManager for ending-popup data,
 * then loads the static urlImg into texImage if one is set. Yes quits the application; No closes
 * with a tween that names the OnEndProc_ExitApp callback.
 */
using UnityEngine;

public class PanelExitApp : BasePanel {
    public static string urlImg;
    public static string urlPage;
    public static string urlLink;

    [SerializeField]
    private UITexture texImage;
    [SerializeField]
    private UIWidget widMoregame;
    [SerializeField]
    private UIWidget widExit;
    [SerializeField]
    private Transform pivotAU;

    public override void Close() {
        DestroyWithTween("OnEndProc_ExitApp");
    }

    protected override void InitPanel() {
        autoStartTween = false;

        UDWManager.GetEndingPopup(OnGetPopup);

        base.InitPanel();

        StartTweenDelay(() => {});
    }

    private void OnGetPopup() {
        DoAfterTweenCompleted(() => {
            // With no image URL the load is skipped and OnLoadImage runs directly, so both paths
            // end in the same callback.
            if (string.IsNullOrEmpty(urlImg)) {
                OnLoadImage();
            } else {
                RequestUtil.Texture(urlImg, texImage, OnLoadImage);
            }
        });
    }

    private void OnLoadImage() {
    }

    public void OnClick_Page() {
        Application.OpenURL(Localization2.Get("@LINK_FB"));
    }

    public void OnClick_Link() {
        // urlLink is static and may be unset; an empty link opens nothing.
        if (!string.IsNullOrEmpty(urlLink)) {
            Application.OpenURL(urlLink);
        }
    }

    public void OnClick_No() {
        Close();
    }

    public void OnClick_Yes() {
        ProcExitApp();
    }

    public void ProcExitApp() {
        Application.Quit();
    }
}
