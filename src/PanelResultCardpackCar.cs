/*
 * Plays the car gatcha opening and then reveals the pulled cards. Awake resets the scene objects,
 * and Init parses the JSON rewards after the tween delay and registers new cars and pets.
 * LazyStart runs a timed chain of Invoke steps. The last step, or Skip, switches to the result
 * scene and starts the OpenCards coroutine. Check buttons then appear for new rewards, along with
 * Retry and Close. Tutorial events from G.ED can close the panel, open the first card's inventory,
 * or arm a prompt for the next Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 01.06.21 가챠 마네키 교체
/// </summary>
public class PanelResultCardpackCar: BasePanel
{
    [SerializeField] private UIButton btnRetry = null;
    [SerializeField] private UIButton btnClose = null;
    [SerializeField] private UIButton btnSkip = null;
    [SerializeField] private UIButton btnShare = null;
    [SerializeField] private UIButton btnGatcha = null;

    [SerializeField] private SnapShotMaker snapShotMaker = null;

    [SerializeField] private UIButton btnCheck01 = null;
    [SerializeField] private UIButton btnCheck02 = null;
    [SerializeField] private UIButton btnCheck03 = null;

	[SerializeField] private List<ItemInfo> rewardInfoList		= null;
	[SerializeField] private List<UILabel> lblBubeList			= null;
	[SerializeField] private List<UILabel> newRewardLabelList	= null;
	[SerializeField] private List<GameObject> newRewardList		= null;
	[SerializeField] private List<GameObject> oldRewardList		= null;
	
	[SerializeField] private GameObject   	sceneResult 	    = null;
	[SerializeField] private GameObject   	sceneCarGatcha 	    = null;

    [SerializeField] private UILabel lblName = null;

    [SerializeField] private GameObject gatScene01       = null;
    [SerializeField] private GameObject gatScene02       = null;
    [SerializeField] private GameObject gatScene02_eff01 = null;
    [SerializeField] private GameObject gatScene02_eff02 = null;
    [SerializeField] private GameObject gatScene02_box   = null;
    /// <summary>
    /// Set from the first card in Init and used to show the Share button; Awake applies whatever
    /// value it has before Init runs.
    /// </summary>
    [NonSerialized] public bool isNew;

    [SerializeField] private AudioSource gatchaSound = null;
    [SerializeField] private AudioSource gatchaSoundEffect = null;

	[SerializeField] private List<AudioSource> newCardSoundList	= null;
	[SerializeField] private List<AudioSource> oldCardSoundList	= null;
	[SerializeField] private List<AudioSource> cardSoundList	= null;

    [SerializeField] private GameObject bgStart = null;
    [SerializeField] private GameObject bgEnd = null;
    [SerializeField] private GameObject bgBlack = null;

    /// <summary>
    /// One parsed reward per JSON entry, in order; card slots, check buttons and the tutorial check
    /// index it directly.
    /// </summary>
    private List<DReward> infos = null;
	/// <summary>
	/// Built from the first reward's ext; ProcSelect sends its pid and stores it as the current car
	/// on success.
	/// </summary>
	private DCar						info		= null;
	private Texture2D					snapShot	= null;
	/// <summary>
	/// Kept so Retry and Close can stop the card reveal part way.
	/// </summary>
	private Coroutine					coroutineAct= null;
	
	//25.02.28 액션 튜토리얼 중 마지막 닫기 버튼 클릭했을 때 이벤트
	private bool openClosingTutorial;
    private Action<DCar> onSelectGatchaResult = delegate 
	{
	};


    private void ShowGatchaAni()
    {
        Show01Sound();
        // Delays count from LazyStart: scene two at 2.3s, the first effect and its sound at 2.4s,
        // the second effect at 3.3s, the box hidden at 3.7s, and the result at 4.0s through the
        // same path as Skip.
        Invoke("Show02", 2.3f);
        Invoke("Show03", 2.4f);
        Invoke("Show04", 3.3f);
        Invoke("Show05", 3.7f);
        Invoke("ShowEnd", 4.0f);
    }

    private void Show01Sound()
    {
        gatchaSound.Play();
    }

    private void Show02()
    {
        NGUITools.SetActive(gatScene01.gameObject, false);
        NGUITools.SetActive(gatScene02.gameObject, true);

        // 23.02.09 카드 연출 Asset화로 인한 제어용 변수 변경
        NGUITools.SetActive( bgStart.gameObject, false );
        NGUITools.SetActive( bgEnd.gameObject, false );
    }

    private void Show03()
    {

        NGUITools.SetActive(gatScene02_eff01.gameObject, true);
        gatchaSoundEffect.Play();
       
    }

    private void Show04()
    {
        NGUITools.SetActive(gatScene02_eff02.gameObject, true);
    }

    private void Show05()
    {
        NGUITools.SetActive(gatScene02_box.gameObject, false);
    }

    private void Show06()
    {
       
        NGUITools.SetActive(gatScene02_eff01.gameObject, false);
        NGUITools.SetActive(gatScene02_eff02.gameObject, false);
    }

    private void ShowEnd()
    {
        OnClick_Skip();
    }

	public override void BeforeLazyStart()
	{
        SingletonMB<SoundManager>.instance.FadeOutBgm();
	}

    public override void LazyStart()
    {
        base.LazyStart();
        ShowGatchaAni();
    }
    public override void LazyDestroy()
    {
        // Pending Invoke steps are cancelled so none of them fires on a destroyed panel.
        CancelInvoke();
        base.LazyDestroy();
       
    }

    public void OnClick_Skip()
    {
        // Cancelling the remaining steps makes an early skip final; a skip at 1 second drops
        // Show02 through ShowEnd, and the animation scene is simply hidden below.
        CancelInvoke();
        gatchaSound.Stop();
        gatchaSoundEffect.Stop();

		// Undoes the fade-out started in BeforeLazyStart.
		SingletonMB<SoundManager>.instance.FadeInBgm();

		NGUITools.SetActive(btnSkip.gameObject, false);
		NGUITools.SetActive(sceneCarGatcha, false);

		//23.02.09 이펙트 대비
		NGUITools.SetActive( sceneResult.gameObject, true );


		//23.02.09 초기 Asset 처럼 한번에 적용되야 하니까 setactive로 할당
		NGUITools.SetActive(bgStart.gameObject, false);
		NGUITools.SetActive(bgEnd.gameObject, true);
		NGUITools.SetActive(bgBlack.gameObject, false);

		//25.02.28 신규 큐비 획득 시 튜토리얼 플로우
		if( infos[0].isCar && infos[0].param == 16 && IsNewCard( 0 ) )
			TG.Check_FlowTutorial( TG.TUTO_FLOW.guideGatchaOpen );
		

		// The block screen opened here is closed only by the OpenCards end callback.
		PopupControl.OpenBlockPopup( TYPE_BLOCK_SCREEN.normal );
		coroutineAct = StartCoroutine( OpenCards( ()=>
													{
														NGUITools.SetActive( btnCheck01.gameObject, IsNewCard( 0 ) );
														NGUITools.SetActive( btnCheck02.gameObject, IsNewCard( 1 ) );
														NGUITools.SetActive( btnCheck03.gameObject, IsNewCard( 2 ) );

														NGUITools.SetActive( btnRetry.gameObject, true );
														NGUITools.SetActive( btnClose.gameObject, true );

														PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
													} ) );
	}

	private IEnumerator OpenCards( Action _onEnd )
	{
        // 카드들! 순차적으로 나옴!
        for (int i = 0; i < rewardInfoList.Count; ++i)
        {
            // A card is new when it is a car or pet reward with bube 0; new cards get the new
            // sound and marker, plus a label chosen by whether the reward is a car.
            if (IsNewCard(i))
            {
                newCardSoundList[i].Play();
                NGUITools.SetActive(newRewardList[i], true);
                string _newCardName = string.Empty;
                if (IsCubie(i))
                    _newCardName = Localization2.Get("@UI_0044");
                else
                    _newCardName = Localization2.Get("@UI_0048");

                newRewardLabelList[i].text = _newCardName;
                NGUITools.SetActive(newRewardLabelList[i].gameObject, true);
            }
            else
            {
                cardSoundList[i].Play();
                NGUITools.SetActive(newRewardList[i], false);
            }

            NGUITools.SetActive(rewardInfoList[i].gameObject, true);

            // Each card adds 0.4 seconds, so three cards take 1.2 seconds before the old-card
            // pass.
            yield return new WaitForSeconds(0.4f);
        }

        // Second pass marks duplicates: a car or pet with bube above 0 gets its bube amount, so 25
        // shows as +25, plus a sound and a 0.1 second pause; other rewards are skipped with no
        // wait.
        for(int i = 0; i < oldRewardList.Count; ++i)
        {
            if (IsOldCard(i))
            {
                lblBubeList[i].text = string.Format("+{0:###}", infos[i].bube);
                NGUITools.SetActive(oldRewardList[i], IsOldCard(i));
                oldCardSoundList[i].Play();
                yield return new WaitForSeconds(0.1f);
            }
        }

		_onEnd();
	}

    private bool IsNewCard(int _cardNo)
    {
        DReward _reward = infos[_cardNo];
        bool _result = false;
        // Rewards that are neither car nor pet are never new, and by IsOldCard never old either.
        if (_reward.isCar && _reward.bube == 0)
            _result = true;
        else if( _reward.isPet && _reward.bube == 0) 
            _result = true;
        return _result;
    }

    private bool IsCubie( int _cardNumber )
    {
        return infos[_cardNumber].isCar;
    }
    private bool IsOldCard(int _cardNo)
    {
        DReward _reward = infos[_cardNo];
        bool _result = false;
        if (_reward.isCar && _reward.bube > 0)
            _result = true;
        else if (_reward.isPet && _reward.bube > 0)
            _result = true;
        return _result;
    }


    private void OnClick_Check01()
    {
        OnClick_NewRewardItem(infos[0]);
    }

    private void OnClick_Check02()
    {
        OnClick_NewRewardItem(infos[1]);
    }

    private void OnClick_Check03()
    {
        OnClick_NewRewardItem(infos[2]);
    }

	
	private void OnClick_NewRewardItem( DReward _reward )
	{
		PanelInvenBase panel = null;
		int groupNo = 0;
		// The DCar or DPet is built only to read its group, which the inventory panel takes along
		// with the param; any other reward type opens nothing.
		if( _reward.isCar )
		{
			panel = PopupControl.OpenPopup( TYPE_POPUP.invenCubie ) as PanelInvenBase;
			DCar d = new DCar( _reward.param, true );
			groupNo = d.group;
		}
		else if( _reward.isPet )
		{
			panel = PopupControl.OpenPopup( TYPE_POPUP.invenPet ) as PanelInvenBase;
			DPet d = new DPet( _reward.param, true );
			groupNo = d.group;
		}
			
		if( null != panel )
			panel.Init( groupNo, _reward.param, true );
	}

	
    private void OnClick_Share()
    {
        // The previous snapshot texture is destroyed before a new one replaces the reference.
        ClearSnapShot();
        snapShot = snapShotMaker.Make();
        // The share text fills the localized message with the first card's name taken from
        // lblName.
        string _postMessage = string.Format(Localization2.Get("@AD_0144"), lblName.text);
        SingletonMB<ImageShareManager>.instance.Share(snapShot, _postMessage);
    }

    private void OnClick_Select()
    {
        ProcSelect();
    }

	private void OnClick_Retry()
	{
		// Stopping the reveal keeps its end callback from running against this panel after the
		// destroy.
		if( null != coroutineAct )
			StopCoroutine( coroutineAct );
		
		DestroyWithoutTween();
	}

	private void OnDestroy()
	{
		ClearSnapShot();
		
		//25.02.28 가챠 완료 튜토리얼 이벤트 리스너
		if( null != G.ED )
		{
			// Removes the listeners added in InitPanel, done only while G.ED is still non-null.
			G.ED.RemoveEventListener<EUIEvent>( CubieEventType.CLICK_GATCHA_RESULT_CLOSE_BY_TUTORIAL, OnClick_CloseByTutorial );
			G.ED.RemoveEventListener<EUIEvent>( CubieEventType.CLICK_INVEN_CLOSE_BY_TUTORIAL, OnClick_InvenCloseByTutorial );
			G.ED.RemoveEventListener<EUIEvent>( CubieEventType.CLICK_GATCHA_TUTORIAL_RESULT_CUBIE, OnClickGatchaTutorialResult );
		}
	}
	
	private void ClearSnapShot()
	{
		// Destroys the texture made in OnClick_Share.
		if( null != snapShot )
			Destroy( snapShot );
	}
	
	private void OnClick_Gatcha()
	{
		Close();
	}
	
	private void ProcSelect()
	{
		PopupControl.ToggleMiniLoadingPopup( true );
		
		var req = new DRequestParam();
		req.Add( "nc", info.pid );
		// Either API result hides the loading popup and closes the panel; only success changes the
		// current car.
		RequestUtil.Api( "USER_CPE", req.ToForm(), ProcSelect_Complete, ProcSelect_Error );
	}
	
	private void ProcSelect_Error( TYPE_ERROR_MSG _type )
	{
		PopupControl.ToggleMiniLoadingPopup( false );
		Close();
	}
	
	private void ProcSelect_Complete( Dictionary<string, object> _json )
	{
		PopupControl.ToggleMiniLoadingPopup( false );
		G.ME.car = info;
		G.ED.DispatchEvent<EUIEvent>( EventCreator.ChangeMyCubieOnUI() );
		
		Close();
		// The callback receives the chosen car after Close has run.
		onSelectGatchaResult(info);
	}

	public override void Close()
	{
		// Close acts by state: once the reveal is done and Close is visible it stops the
		// coroutine, destroys the panel and dispatches the close event; while Skip is still
		// visible it performs a skip instead.
		if( btnClose.gameObject.activeSelf )
		{
			if( null != coroutineAct )
				StopCoroutine( coroutineAct );
				
            DestroyWithoutTween();
            G.DispatchEvent<EUIEvent>(EventCreator.ClickCloseGatchaResult_Cubie());
        }
        
        if( btnSkip.gameObject.activeSelf )
        	OnClick_Skip();
	}
	    
	public override void Show()
	{
		base.Show();
		
		// The flag is cleared before the tutorial check so the prompt fires only once per event.
		if( openClosingTutorial )
		{
			openClosingTutorial = false;			
			TG.Check_FlowTutorial( TG.TUTO_FLOW.guideGatchaResultClose );
		}
	}

	protected override void InitPanel()
	{
		autoStartTween = false;

		// Skip is wired here, before Init runs; the other buttons are wired in InitButtons.
		EventDelegate.Set( btnSkip.onClick, OnClick_Skip );

		//25.02.28 가챠 완료 튜토리얼 이벤트 리스너
		G.ED.AddEventListener<EUIEvent>( CubieEventType.CLICK_GATCHA_RESULT_CLOSE_BY_TUTORIAL, OnClick_CloseByTutorial );
		// These listeners stay registered until OnDestroy removes them.
		G.ED.AddEventListener<EUIEvent>( CubieEventType.CLICK_INVEN_CLOSE_BY_TUTORIAL, OnClick_InvenCloseByTutorial );
		G.ED.AddEventListener<EUIEvent>( CubieEventType.CLICK_GATCHA_TUTORIAL_RESULT_CUBIE, OnClickGatchaTutorialResult );
		
		base.InitPanel();
	}
    #region UGUI
    void Awake()
    {
        // Sets the opening state: animation scene and Skip on, result scene, cards, markers and
        // the end background off.
        NGUITools.SetActive(btnSkip.gameObject, true);
        NGUITools.SetActive(sceneCarGatcha.gameObject, true);
        NGUITools.SetActive(btnShare.gameObject, isNew);
        NGUITools.SetActive(btnGatcha.gameObject, true);

        // 23.02.09 Asset 예제처럼 바꾸기 이쪽 어색해서!
        NGUITools.SetActive(gatScene01.gameObject, true);
        NGUITools.SetActive(gatScene02.gameObject, false);
        NGUITools.SetActive(gatScene02_eff01.gameObject, false);
        NGUITools.SetActive(gatScene02_eff02.gameObject, false);
        NGUITools.SetActive(gatScene02_box.gameObject, true);

        // 23.02.09 씬 온 오프 방식 변경
        NGUITools.SetActive(sceneResult.gameObject, false);
        for( int i=0; i<rewardInfoList.Count; ++i )
        	NGUITools.SetActive( rewardInfoList[i].gameObject, false );
        	
        for( int i=0; i<newRewardList.Count; ++i )
        	NGUITools.SetActive( newRewardList[i], false );
        	
        for( int i=0; i<oldRewardList.Count; ++i )
        	NGUITools.SetActive( oldRewardList[i], false );

        NGUITools.SetActive(bgStart.gameObject, true);
        NGUITools.SetActive(bgEnd.gameObject, false);
        NGUITools.SetActive(bgBlack.gameObject, true);
    }
    #endregion

	public void Init( List<object> _json )
	{
        Init(_json, null);
	}

	public void Init( List<object> _json, Action<DCar> _onSelectGatchaResult )
	{
		StartTweenDelay( ()=>
						{
                            // The single-argument Init passes null here.
                            onSelectGatchaResult = _onSelectGatchaResult;
							infos = new List<DReward>();
							
							for( int i=0; i<_json.Count; ++i )
							{
								DReward reward = new DReward( _json[i] as Dictionary<string, object> );
								infos.Add( reward );
								
								// Each JSON entry fills the card slot with the same index, so
								// rewardInfoList must have a slot for every entry.
								rewardInfoList[i].Init( reward );
							}

							// the first card is the pull's result: the one Select equips and Share names
							info = new DCar( infos[0].ext, true );
							lblName.text = info.name;
							isNew = IsNewCard( 0 );
							NGUITools.SetActive( btnShare.gameObject, isNew );

							for( int i=0; i<infos.Count; ++i )
							{
							    var reward = infos[i];
							    // New rewards with bube 0 are added through G.ME and flagged as
							    // new in UserStorage by pid; duplicates are only displayed.
							    if( reward.isCar && reward.bube == 0 )
                                {
                                    var car = new DCar( reward.ext, true );
                                    G.ME.AddPurchasedCar( car );
                                    UserStorage.SetKey_NewCars( car.pid );
                                }
                                else if( reward.isPet && reward.bube == 0 )
                                {
                                    var pet = new DPet(reward.ext, true);
                                    G.ME.AddPurchasedPet(pet);

                                    //25.2.21 펫 New 뱃지는 Cubie+로 옮김
                                    UserStorage.SetKey_NewPets(pet.pid);
                                }
							}

							// InitButtons hides Retry, Close and the check buttons until the
							// reveal ends.
							InitButtons();
						} );
	}

	private void InitButtons()
	{
		EventDelegate.Set( btnRetry.onClick, OnClick_Retry );
		NGUITools.SetActive( btnRetry.gameObject, false );
		
		EventDelegate.Set( btnClose.onClick, Close );
		NGUITools.SetActive( btnClose.gameObject, false );

		EventDelegate.Set( btnGatcha.onClick, OnClick_Gatcha );

		EventDelegate.Set( btnCheck01.onClick, OnClick_Check01 );
		NGUITools.SetActive( btnCheck01.gameObject, false );

		EventDelegate.Set( btnCheck02.onClick, OnClick_Check02 );
		NGUITools.SetActive( btnCheck02.gameObject, false );

		EventDelegate.Set( btnCheck03.onClick, OnClick_Check03 );
		NGUITools.SetActive( btnCheck03.gameObject, false );
	}
	private void OnClick_CloseByTutorial( EUIEvent _e )
	{
		// OnClosePanel is set before Close so the follow-up tutorial flow can run when the panel
		// closes.
		OnClosePanel = ()=>
						{
							TG.Check_FlowTutorial( TG.TUTO_FLOW.guideAdv4AfterGatcha );
						} ;
						
		Close();
	}
	
	private void OnClick_InvenCloseByTutorial( EUIEvent _e )
	{
		openClosingTutorial = true;
	}
	
	private void OnClickGatchaTutorialResult( EUIEvent _e )
	{
		// The gatcha tutorial opens the first card's inventory the same way as its check button.
		OnClick_Check01();
	}
}
