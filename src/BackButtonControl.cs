/*
 * Routes the Android back key (Escape) to a handler chosen per scene. Awake builds the
 * scene-to-handler table and subscribes to the lobby-ready event, so Init must run after Awake to
 * pick a handler; scenes without an entry get a no-op. In title and lobby, back opens the exit
 * prompt when allowed and otherwise tries to close the top popup. In game scenes it pauses through
 * the game UI panel instead. An error popup, a block or a loading screen suppresses both closing
 * and exiting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 컨트롤 - 안드로이드 뒤로가기 버튼을 제어합니다
/// </summary>
public class BackButtonControl : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake; Init reads it, so Init depends on Awake having run.
    /// </summary>
    private Dictionary<TYPE_SCENE, Action> backBtnHandlers;
    
    /// <summary>
    /// Starts as a no-op, so Escape does nothing until Init selects a handler.
    /// </summary>
    private Action backBtnHandler = () => { };

    /// <summary>
    /// Set only by the lobby-ready event; until then the lobby never offers the exit prompt.
    /// </summary>
    bool lobbyInitEnd = false;


    //---------------------------------------------------------------------
    //-------------------------------------

    /// <summary>
    /// 코딩 - Instantiate 후 초기화 시에 호출합니다
    /// </summary>
    public void Init(TYPE_SCENE _sceneType)
    {
        if( backBtnHandlers.ContainsKey( _sceneType ) )
        {
            backBtnHandler = backBtnHandlers[_sceneType];    
        }
        else
        {
            backBtnHandler = () => { };
        }
    }

    //-------------------------------------
    // 호출
    //-------------------------------------

    private void Awake()
    {
        G.ED.AddEventListener<EUIEvent>( CubieEventType.COMPLETE_LOBBY_INIT_ALL, OnCompleteLobbyInitAll );

        InitBackBtnHandlers();
    }

    private void OnDestroy()
    {
        // Removes the listener added in Awake; skipped when G.ED is null.
        if (G.ED != null) 
        {
            G.ED.RemoveEventListener<EUIEvent> (CubieEventType.COMPLETE_LOBBY_INIT_ALL, OnCompleteLobbyInitAll);    
        }
    }

    private void Update()
    {
        if( Input.GetKeyDown( KeyCode.Escape ) )
        {
            backBtnHandler();    
        }
    }


    //---------------------------------------------------------------------
    //-------------------------------------

    private void InitBackBtnHandlers()
    {
        backBtnHandlers = new Dictionary<TYPE_SCENE, Action>();
        // Splash, Intro and Tutorial have no entry, so Init gives them the no-op handler.
        backBtnHandlers.Add( TYPE_SCENE.Title,          HandleBackBtn_Title     );
        backBtnHandlers.Add( TYPE_SCENE.Lobby,          HandleBackBtn_Lobby     );
        backBtnHandlers.Add( TYPE_SCENE.GameAdventure,  HandleBackBtn_InGame    );
        backBtnHandlers.Add( TYPE_SCENE.GameCrazy,      HandleBackBtn_InGame    );
        backBtnHandlers.Add( TYPE_SCENE.GameRace,       HandleBackBtn_InGame    );
    }


    //-------------------------------------
    //-------------------------------------

    private void HandleBackBtn_Title()
    {
        if( CanExitFromTitle() )
        {
            PopupControl.OpenPopup( TYPE_POPUP.exitApp, gameObject );
        }
        else
        {
            CloseTopPopup();    
        }
    }

    private void HandleBackBtn_Lobby()
    {
        if( CanExitFromLobby() )
        {
            PopupControl.OpenPopup( TYPE_POPUP.exitApp, gameObject );
        }
        else
        {
            CloseTopPopup();    
        }
    }


    private void HandleBackBtn_InGame()
    {
        if( CanExitFromInGame() )
        {
            // CanExitFromInGame has just confirmed that the top popup is one of the game UI popup
            // types.
            PanelGameUiBase panelGameUi = PopupControl.GetTopPopup() as PanelGameUiBase;
            panelGameUi.OnClickPause();
        }
        else
        {
            CloseTopPopup();    
        }
    }


    //-------------------------------------
    //-------------------------------------

    /* 정의 - 팝업을 닫을 수 있을 때 */
    private void CloseTopPopup()
    {
        // Closes only when nothing blocks the screen, the popup has finished its tween, is not
        // already closing and has a closable type; the back-button event is dispatched before
        // Close.
        if( IsScreenBlocked() ) return;


        BasePanel popup = PopupControl.GetTopPopup();
        if( null != popup && popup.isTweenCompleted && false == popup.isClosing && CanClose( popup.popupType ) )
        {
            G.DispatchEvent( EventCreator.ClickAndroidBackButton() );
            popup.Close();
        }
    }

    private bool CanClose( TYPE_POPUP _popupType )
    {
        // These popup types stay open when back is pressed.
        if( _popupType == TYPE_POPUP.buyComplete      
            || _popupType == TYPE_POPUP.agreement  
            || _popupType == TYPE_POPUP.agreementPush  
            || _popupType == TYPE_POPUP.login       )
        {
            return false;
        }

        return true;
    }

    //--------------------------------------------------------------------------------

    /* 정의 - 타이틀 씬에서 게임을 종료할 수 있을 때 */
    private bool CanExitFromTitle()
    {
        if( IsScreenBlocked() )
        {
            return false;
        }


        BasePanel popup = PopupControl.GetTopPopup();
        // With the login popup on top, back offers to quit. Any other popup is closed instead, and
        // with no popup nothing happens.
        if( null != popup && popup.popupType == TYPE_POPUP.login ) // 로그인 화면이 열려있을 때
        {
            return true;
        }


        return false;
    }

    /* 정의 - 로비 씬에서 게임을 종료할 수 있을 때 */
    private bool CanExitFromLobby()
    {
        if( lobbyInitEnd == false )
        {
            return false;
        }

        if( IsScreenBlocked() )
        {
            return false;
        }

        
        // Exit is offered only after lobby init and with no popup open; otherwise the top popup is
        // closed.
        if( null == PopupControl.GetTopPopup() ) // 로비 씬에 오픈된 팝업이 없을 때
        {
            return true;
        }


        return false;
    }


    /// <summary>
    /// True when an error popup, a blocking overlay or a loading screen is up.
    /// </summary>
    private bool IsScreenBlocked()
    {
        return null != PopupControl.GetTopErrorPopup() || PopupControl.IsBlockOpened() || PopupControl.IsLoading();
    }

    /* 정의 - 인게임 씬에서 퍼즈를 열 수 있을 때 */
    private bool CanExitFromInGame()
    {
        if( IsScreenBlocked() )
        {
            return false;
        }


        BasePanel popup = PopupControl.GetTopPopup();
        if( null != popup ) 
        {
            if( popup.popupType == TYPE_POPUP.gameUiStage
             || popup.popupType == TYPE_POPUP.gameUiStage10
             || popup.popupType == TYPE_POPUP.gameUiCrazy
             || popup.popupType == TYPE_POPUP.gameUiRace
             || popup.popupType == TYPE_POPUP.gameUiRaceReplay )
            {
                return true;
            }
        }


        return false;
    }


    //---------------------------------------------------------------------
    //-------------------------------------

    private void OnCompleteLobbyInitAll( EUIEvent _e )
    {
        lobbyInitEnd = true;
    }
}
