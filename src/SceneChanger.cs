/*
 * Provides static entry points for each scene transition. Each one sets the global flags the next
 * scene reads, then calls either ChangeTo, which loads the scene directly, or ChangeToWithLoading,
 * which opens a loading popup and loads asynchronously. Both reset popups and events first, then
 * request unloading of unused assets and a garbage collection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger
{
	public SceneChanger()
	{ }

	public static void ChangeToSplash()
	{
		ChangeTo("UI_001_Splash");
	}

	public static void ChangeToTitleOrIntro()
	{
		if (UserStorage.Setting.hasSeenIntro)
		{
			ChangeToTitle();
		}
		else
		{
			// The flag is set before loading, so the intro appears only on the first call, and
			// every later call goes to the title.
			UserStorage.Setting.hasSeenIntro = true;
			ChangeToIntro();
		}
	}

	public static void ChangeToIntro()
	{
		ChangeTo("UI_002_Intro");
	}

	public static void ChangeToTitle()
	{
		UDWManager.Reset();
		ChangeTo("UI_003_Title");
	}

	public static void ChangeToCutscene()
	{
		ChangeTo("UI_002_Cutscene");
	}

	public static void ChangeToTutorial()
	{
		ChangeTo("UI_003_Tutorial");
	}

	public static void ChangeToWorldMap()
	{
		ChangeToWithLoading("UI_008_WorldMap");
	}

	public static void ChangeIntoLobbyFromTitle()
	{
		G.fromTitle = true;
		G.openNoticeAndEvent = true;
		// Coming from the title, the notice and event popups are set to open and every ready popup
		// flag is off.
		G.openReadyPopupRace5 = false;
		G.openStageReadyPopup = false;
		G.openCrazyReadyPopup = false;
		ChangeToWithLoading("UI_004_Lobby");
	}

	public static void ChangeIntoLobby(LobbySceneType _lobbyBeginType)
	{
		G.lobbyBeginType = _lobbyBeginType;
		ChangeToWithLoading("UI_004_Lobby");
	}

	public static void ChangeIntoLobbyAndOpenReady(TYPE_GAME_MODE _mode)
	{
		// All ready flags are cleared first so that exactly one is set below. The branch follows
		// Game.gameMode: race sets the race ready flag and the Race lobby type, crazy sets the
		// crazy flag, and any other mode sets the stage flag.
		G.openNoticeAndEvent = false;
		G.openReadyPopupRace5 = false;
		G.openStageReadyPopup = false;
		G.openCrazyReadyPopup = false;

		if (TYPE_GAME_MODE.race == Game.gameMode)
		{
			G.openReadyPopupRace5 = true;
			ChangeIntoLobby(LobbySceneType.Race);
		}
		else if (TYPE_GAME_MODE.crazy == Game.gameMode)
		{
			G.openCrazyReadyPopup = true;
			ChangeIntoLobby(LobbySceneType.Crazy);
		}
		else
		{
			G.openStageReadyPopup = true;
			ChangeIntoLobby(LobbySceneType.Stage);
		}
	}

	public static void ChangeToNextChapter()
	{
		G.openNoticeAndEvent = false;
		G.openStageReadyPopup = false;
		ChangeToWithLoading("UI_004_Lobby");
	}

	public static void ChangeToGameLoading()
	{
		ChangeToWithLoading("UI_004_GameLoading");
	}

	public static void ChangeToStageGame()
	{
		// Stages whose mode is adventureBoss load the separate UI_005_GameStage10 scene.
		if (TYPE_GAME_MODE.adventureBoss == G.LOBBY_ADV.stage.gameMode)
		{
			ChangeTo("UI_005_GameStage10");
		}
		else
		{
			ChangeTo("UI_005_GameStage");
		}
	}

	public static void ChangeToPvpGame()
	{
		ChangeTo("UI_005_GamePvp");
	}

	public static void ChangeToPvpReplayGame()
	{
		// Game.gameMode is set before loading, so the replay scene starts with race as the mode.
		Game.gameMode = TYPE_GAME_MODE.race;
		ChangeTo("UI_005_GamePvpReplay");
	}

	public static void ChangeToCrazyGame()
	{
		ChangeTo("UI_005_GameDungeon");
	}

	private static void ChangeTo(string _scene)
	{
		// Popups and events are reset before the load is requested, so none from the old scene
		// carry over.
		PopupControl.Clear();
		EventCreator.Clear();
		SceneManager.LoadScene(_scene);

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	private static void ChangeToWithLoading(string _scene)
	{
		PopupControl.Clear();
		// The loading popup is opened only after the popup stack is cleared. LoadSceneAsync
		// returns before the new scene has finished loading.
		PopupControl.OpenLoadingPopup();
		EventCreator.Clear();
		SceneManager.LoadSceneAsync(_scene);

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
