/*
 * The support section of the settings screen. On Awake it fills the user ID and version labels of
 * both the Android and iOS sets, sets up the language button, wires the link buttons, and enables
 * the Android coupon object. Handlers open popups, some recorded in the owner panel's history, or
 * open external URLs. The prologue button shows a cover sprite, plays two full-screen movies one
 * after another, then removes the cover. Init only stores the owner, and the handlers that read
 * owner.historyWithMe need it set first.
 */
using UnityEngine;
using System.Collections;

public class SupportSetting : MonoBehaviour
{
    [SerializeField]UILabel lblID;
    [SerializeField]UILabel lblVersion;
    [SerializeField]UILabel lblID_ios;
    [SerializeField]UILabel lblVersion_ios;

    [SerializeField]LanguageButton btnLanguage;
    [SerializeField]UIButton btnTermOfService;
    [SerializeField]UIButton btnPrivacyPolicy;
    [SerializeField]UIButton btnPrivacyPolicyAU;
    [SerializeField]UIButton btnCommunity;
    [SerializeField]UIButton btnSupport;
    [SerializeField]UIButton btnCredit;
    [SerializeField]UIButton btnPrologue;
    [SerializeField]UIButton btnCoupon;

    [SerializeField]GameObject couponAndroid;
    [SerializeField]GameObject couponIOS;

    [SerializeField]GameObject sprPrologueCover;

    [SerializeField]string movieUrl01;
    [SerializeField]string movieUrl02;

    /// <summary>
    /// Set by Init. Read by the Terms, Privacy and Coupon handlers to pass the owner's history to
    /// the popup.
    /// </summary>
    BasePanel owner;

    //===============================================
    //				::::: Main Flow :::::
    //===============================================
    public void Init( BasePanel _owner )
    {
        owner = _owner;
    }

    //===============================================
    //				::::: Unity Callbacks :::::
    //===============================================
    private void Awake()
    {       
        // The Android and iOS label sets get the same user ID and version.
        lblID.text = G.ME.uid;
        lblID_ios.text = G.ME.uid;

        InitLanguage();		
        InitButtons();
	    InitVersion();

        // The prologue cover stays hidden except during movie playback.
        NGUITools.SetActive(sprPrologueCover, false);
        NGUITools.SetActive(couponIOS, false);
        NGUITools.SetActive(couponAndroid, true);
    }

    //===============================================
    //				::::: Inits :::::
    //===============================================

    private void InitLanguage()
    {
        btnLanguage.Init();
    }

    private void InitButtons()
    {
        // EventDelegate.Set replaces any existing click handlers on each button with this one
        // handler.
        EventDelegate.Set(btnTermOfService.onClick, OnClick_Tos);
        EventDelegate.Set(btnPrivacyPolicy.onClick, OnClick_Privacy);
        EventDelegate.Set(btnCommunity.onClick, OnClick_Community);
        EventDelegate.Set(btnCoupon.onClick, OnClick_Coupon);
        EventDelegate.Set(btnSupport.onClick, OnClick_Support);
        EventDelegate.Set(btnCredit.onClick, OnClick_Credit);
        EventDelegate.Set(btnPrologue.onClick, OnClick_Prologue);
    }

	private void InitVersion()
	{
		lblVersion.text = CDSettings.versionString;
        lblVersion_ios.text = CDSettings.versionString;
    }

    //===============================================
    //				::::: Callbacks :::::
    //===============================================
   
	private void OnClick_Tos()
	{
        // The popup is cast to PanelWebViewBase and given the terms URL. owner must already be set
        // by Init.
        PanelWebViewBase web = PopupControl.OpenPopup( TYPE_POPUP.webview, gameObject, owner.historyWithMe ) as PanelWebViewBase;
        web.Init( UDWManager.tosUrl, false );
	}

	private void OnClick_Privacy()
	{
        PanelWebViewBase web = PopupControl.OpenPopup( TYPE_POPUP.webview, gameObject ,owner.historyWithMe) as PanelWebViewBase;
        web.Init( UDWManager.privacyUrl, false );
	}

    private void OnClick_PrivacyAU()
    {
        Application.OpenURL(Localization2.Get("@LINK_AU_PRIVACY"));
    }

	private void OnClick_Community()
	{
        Application.OpenURL( Localization2.Get("@LINK_FB"));
	}

	private void OnClick_Support()
	{
        // The FAQ URL is built from the player's uid and name.
        Application.OpenURL(UDWManager.GetFaqUrl(G.ME.uid, G.ME.name));
	}

	private void OnClick_Credit()
	{
        PopupControl.OpenPopup(TYPE_POPUP.credit, gameObject);
	}

    private void OnClick_Prologue()
    {
        // The cover is shown before the first movie and is removed only at the end of the second
        // step.
        NGUITools.SetActive(sprPrologueCover, true);
        PlayPrologueMovie01();
    }

    private void OnClick_Coupon()
    {
        PopupControl.OpenPopup(TYPE_POPUP.coupon, gameObject, owner.historyWithMe);
    }

    //===============================================
    //				::::: Movies  :::::
    //===============================================
    void PlayPrologueMovie01()
    {
        Handheld.PlayFullScreenMovie(movieUrl01, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
        // Unity pauses while a full-screen movie plays, so this one-second wait counts from the
        // end of playback and then starts the second movie.
        StartCoroutine(WaitForEndMovie01());
    }
    IEnumerator WaitForEndMovie01()
    {
        yield return new WaitForSeconds(1f);
        PlayPrologueMovie02();
    }
    void PlayPrologueMovie02()
    {
        Handheld.PlayFullScreenMovie(movieUrl02, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
        StartCoroutine(WaitForEndMovie02());
    }
    IEnumerator WaitForEndMovie02()
    {
        yield return new WaitForSeconds(1f);        
        // After the second movie plus one second, the cover is removed and the settings view shows
        // again.
        NGUITools.SetActive(sprPrologueCover, false);
    }
}
