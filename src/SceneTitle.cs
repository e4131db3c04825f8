/*
 * Runs the title screen's startup chain: service status, asset bundle info, language and font
 * loading, notices, an optional agreement, the update popup, database and bundle checks, then
 * login, before fading into the cutscene or lobby. Each ProcStep hands off to the next through
 * callbacks, popups or the CHANGE_LANGUAGE and COMPLETE_AGREEMENT events registered in InitScene.
 * The public OnEndProc methods resume the chain from outside this class. A coroutine copies
 * G.FONT_LOAD_PROGRESS to the progress bar from step 1 until step 4 stops it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneTitle : SceneBase 
{
	public GameObject uiRoot;

	[SerializeField] private UILabel lblVersion;
	[SerializeField] private GameObject widTitleDef;
	[SerializeField] private GameObject containerL10N;	
	[SerializeField] private GameObject objMask;
	[SerializeField] private UITweener maskAni;
	[SerializeField] private UITexture widTitleBg;
	[SerializeField] private GameObject widFontLoad;
	[SerializeField] private UIProgressBar pbarFontLoad;
	[SerializeField] private UILabel pbarText;

	private bool waitFontLoad;
	
	public SceneTitle() {}

	void Awake() 
	{
		EventCreator.Init();
		G.Init();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		sceneType = TYPE_SCENE.Title;

		NGUITools.SetActive(widTitleDef.gameObject, false);
		NGUITools.SetActive(widFontLoad.gameObject, false);

		InitMaskAni();
        InitTitleBg();

		PopupControl.InitMiniLoadingPopup();		

		// Stored data is cleared when its structure no longer matches, before anything reads
		// settings.
		if (UserStorage.IsStructChanged())
		{
			UserStorage.Clear();
		}				

		// Shows the version with a target suffix unless target index 2 is selected, plus a dash
		// where the server version goes once step 1 returns.
		lblVersion.text = string.Format("{0}{1} / {2}", CDSettings.instance.version, CDSettings.instance.selectedTargetIdx != 2 ? "+" + CDSettings.current.name.ToUpper() : string.Empty, "-" );

		InitScene();
	}

	private void InitMaskAni()
	{		
		NGUITools.SetActive(objMask.gameObject, false);		
	}

    private void InitTitleBg()
    {        
        // Scales the square background from a base of 1940. For example, aspect 0.75 gives an
        // interval of 192 and a size of 2132; 0.5625 gives 1940; 0.5 gives -64, which is flipped
        // to 236.8 and truncated, for 2176.
        float _aspectRatio = (float)Screen.height / (float)Screen.width;
        float _interval = 192 * (_aspectRatio - 0.5625f) / 0.1875f;

        if (_interval < 0)
        {
            _interval *= -3.7f;
        }

        widTitleBg.height = widTitleBg.width = 1940 + (int)_interval;
    }

	void OnDestroy()
	{
		// Removes the two listeners that InitScene adds, and skips this when the dispatcher is
		// already gone.
		if (G.ED != null)
		{
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_LANGUAGE, OnChangeLanguage);            
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.COMPLETE_AGREEMENT, OnCompleteAgreement);
		}
	}

	protected override void InitScene()
	{
		base.InitScene();

		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_LANGUAGE, OnChangeLanguage);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.COMPLETE_AGREEMENT, OnCompleteAgreement);

        switch (UserStorage.Setting.curLanguage)
        {
            case "en": case "de": case "it": case "id": 
            case "th": case "vi": case "tr": case "pt": 
            case "ru": case "es": case "fr": case "ja":
            case "ko": case "zh-cn": case "zh-tw":
                // Listed languages load a localized title prefab into containerL10N; any other
                // code falls back to the default title widget.
                NGUITools.AddChild(containerL10N, Resources.Load(string.Format("Scene/Panels/Title/TitleL10N/WidTitleBI_{0}", UserStorage.Setting.curLanguage)) as GameObject);
                break;
            default:
		        NGUITools.SetActive(widTitleDef.gameObject, true);
                break;
        }

		NGUITools.SetActive(widFontLoad.gameObject, true);
		pbarText.text = Localization2.Get("@UI_DYN_INIT_1|1|1");
		pbarFontLoad.value = 0;

		ProcStep0();
	}

	/** 
 	 * process 0. check server status
 	 */
	private void ProcStep0()
	{
        DRequestDefaultParam.LANGUAGE = UserStorage.Setting.curLanguage;
        DRequestDefaultParam.COUNTRY = UnityUtil.GetCountryCode();

		LoginManager.ClearLoginStatus();		

		// The flag stays set only while the service status check is in flight.
		UDWManager.isLockedCSS = true;
		UDWManager.CheckServiceStatus(ProcStep0_Complete);
	}

	private void ProcStep0_Complete()
	{
		UDWManager.isLockedCSS = false;
		
		ProcStep1();
	}
	
	/** 
 	 * process1. load assets bundle info.
 	 */
	private void ProcStep1()
	{
		RequestUtil.Api("BUNDLE", ProcStep1_Complete, ProcStep1_Error);
	}

	private void ProcStep1_Error(TYPE_ERROR_MSG _type)
	{
		// A failed bundle request restarts the title scene rather than continuing.
		SceneChanger.ChangeToTitle();
	}
	
	private void ProcStep1_Complete(Dictionary<string, object> _json)
	{
		waitFontLoad = true;
		G.FONT_LOAD_PROGRESS = 0;
		pbarText.text = string.Format("{0} : {1}", Localization2.Get("@UI_0166"), Localization2.Get("@UI_DYN_INIT_5|1|1"));
		// Started by name so ProcStep4 can stop it with StopCoroutine(string), which only stops
		// coroutines started this way.
		StartCoroutine("CheckFontLoadProgress");

		CDSettings.versionString = string.Format("{0}{1} / {2}", CDSettings.instance.version, CDSettings.instance.selectedTargetIdx != 2 ? "+" + CDSettings.current.name.ToUpper() : string.Empty, _json["sv"].ToString() );
		lblVersion.text = CDSettings.versionString;

		SingletonMB<AssetBundleManager>.instance.SetBundleInfos(_json["bundle"] as List<object>);

		string selectedLanguage = EncryptedPlayerPrefs.GetString("Setting.language");
		// With no saved language a selection popup opens, and the flow waits for CHANGE_LANGUAGE
		// before ProcStep2.
		if (string.IsNullOrEmpty(selectedLanguage))
		{
			PanelLanguageSelection panelLanguageSelection = PopupControl.OpenPopup(TYPE_POPUP.LanguageSelection, uiRoot, gameObject) as PanelLanguageSelection;
			panelLanguageSelection.Init();
		}
		else
		{
			UserStorage.Setting.curLanguage = UserStorage.Setting.curLanguage;
		}

		OnInitEnd();			
	}

	private void OnChangeLanguage(EUIEvent _e)
	{
		// waitFontLoad is set only in step 1 and cleared here, so only the first language change
		// after it moves the chain on.
		if (!waitFontLoad)
			return;

		waitFontLoad = false;

		ProcStep2();
	}

	private IEnumerator CheckFontLoadProgress()
	{
		while (true) 
		{
			pbarFontLoad.value = G.FONT_LOAD_PROGRESS;
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void ProcStep2()
	{	
		UDWManager.GetNoticeLastUpdated(ProcStep2_Complete);
	}

	private void ProcStep2_Complete()
	{
		// When G.IsKorea() holds and no user ID is stored, the agreement popup comes first;
		// otherwise it goes straight to the update popup.
		if (G.IsKorea() && string.IsNullOrEmpty(UserStorage.User.userId))
			ProcStep3();
		else
			ProcStep4();
	}

	private void ProcStep3()
	{
		PopupControl.OpenPopup(TYPE_POPUP.agreement, uiRoot, gameObject);
	}

	public void OnEndProc_Agreement()
	{
		ProcStep4();
	}

	private void OnCompleteAgreement(EUIEvent _e)
	{
		OnEndProc_Agreement();
	}

	private void ProcStep4()
	{
		NGUITools.SetActive(widFontLoad.gameObject, false);
		// This must use the same string name as ProcStep1_Complete, or the progress coroutine
		// keeps running.
		StopCoroutine("CheckFontLoadProgress");

		PopupControl.OpenPopup(TYPE_POPUP.update, uiRoot, gameObject);
	}	

	public void OnEndProc_Loading_Complete(GameObject _go)
	{
		ProcStep5();
	}

	private void ProcStep5()
	{
		CheckDB(ProcStep6);
	}

	private void ProcStep6()
	{
		// Bundles are unloaded before CheckAssetBundle continues to ProcStep7.
		SingletonMB<AssetBundleManager>.instance.UnloadBundles(true);

		CheckAssetBundle(ProcStep7);
	}

	private void ProcStep7()
	{
		PopupControl.OpenPopup(TYPE_POPUP.login, uiRoot, gameObject);
	}	

	public void OnEndProc_Login_Complete(GameObject _go)
	{
		ProcStep8();
	}	

	private void ProcStep8()
	{
		// Restores the system sleep timeout before leaving, then fades the mask in and switches
		// scene after one second through EndMaskAni.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		NGUITools.SetActive(objMask.gameObject, true);
		maskAni.PlayForward();
		Invoke("EndMaskAni", 1f);
	}			

	private void EndMaskAni()
	{
		// A first-time registration goes to the cutscene; anyone else enters the lobby.
		if (G.isFirstAccessRegist)
			SceneChanger.ChangeToCutscene();
		else
			SceneChanger.ChangeIntoLobbyFromTitle();
	}
}
