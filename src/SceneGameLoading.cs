using UnityEngine;

/// <summary>
/// Scene script of UI_004_GameLoading: loads the run's track (Game.map) and its bundles, leaves
/// the parsed records in G.mapDataList/G.mapData and opens the game scene of the mode.
/// </summary>
public class SceneGameLoading : SceneBase
{
	void Awake()
	{
		G.Init();
		InitScene();
	}

	protected override void InitScene()
	{
		base.InitScene();
		gameObject.AddComponent<BuilderNormalTrack>().LoadMapData(Game.map, OnLoadMapData);
	}

	void OnLoadMapData(string[] _mapDataList, string _data)
	{
		G.mapDataList = _mapDataList;
		G.mapData = _data;

		switch (Game.gameMode)
		{
			case TYPE_GAME_MODE.crazy: SceneChanger.ChangeToCrazyGame(); break;
			case TYPE_GAME_MODE.race: SceneChanger.ChangeToPvpGame(); break;
			case TYPE_GAME_MODE.raceReplay: SceneChanger.ChangeToPvpReplayGame(); break;
			default: SceneChanger.ChangeToStageGame(); break;
		}
	}
}
