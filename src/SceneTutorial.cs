/*
 * Starts the first adventure stage as a tutorial. It requests stage 1 from the server, fills
 * G.LOBBY_ADV and the game data from the reply, records progress from before the adventure and
 * moves to game loading. On error it returns to the title.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneTutorial : SceneBase 
{
	public SceneTutorial () {}

	void Awake() 
	{
		G.Init();

		sceneType = TYPE_SCENE.Tutorial;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;			

		// StartTutorial runs from InitScene, not from Awake.
		CheckAssetBundle();
	}	

	protected override void InitScene()
	{
		base.InitScene();
		
		StartTutorial();
	}

	private void StartTutorial()
	{		
		PopupControl.ToggleMiniLoadingPopup(true);

		DRequestParam p = new DRequestParam();
		p.Add("stage", 1);
		p.Add("boost", "000");
		
		RequestUtil.Api("GAME_STAGE_INIT", p.ToForm(), OnSuccess_Request, OnError_Request);
	}

	private void OnError_Request(TYPE_ERROR_MSG _type)
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		SceneChanger.ChangeToTitle();
	}

	private void OnSuccess_Request(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		
		if (G.LOBBY_ADV == null) 
		{
			G.LOBBY_ADV = new DAdventureLobby();
		}
		
		G.LOBBY_ADV.InitStage(1);
		G.LOBBY_ADV.stage.UpdateByJson(_json["stage"] as Dictionary<string, object>);
		Game.InitData(G.LOBBY_ADV.stage.map, G.LOBBY_ADV.stage.heart, _json);

		UserStorage.Game.lastPlayedStageId = G.stageId;

		// Saves the stars, chapter and the single mission's clear state before play, so they can
		// be compared afterwards through G.ME.
		G.ME.totalStarBeforAdv = G.ME.totalStar;
		G.ME.chapterIdBeforAdv = G.chapterId;
		G.ME.missionClearBeforeAdv = new List<bool>();
		G.ME.missionClearBeforeAdv.Add(G.LOBBY_ADV.stage.mission.isClear);

		Game.gameMode = TYPE_GAME_MODE.adventure;
		
		SceneChanger.ChangeToGameLoading();
	}	
}
