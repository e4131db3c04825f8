using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI and lobby events: popups, lobby scenes, shop and collection clicks, counters, settings.
/// </summary>
public class EUIEvent : EventBase
{
	public int id;
	public int num;
	public int grade;
	public int chapterID;
	public int stageID;
	public int achievementID;
	public float quality;
	public bool selected;
	public bool usable;
	public bool reward;
	public string objName;
	public Transform objTF;
	public Transform trans;
	public TYPE_POPUP popupType;
	public TYPE_REWARD rewardType;
	public SoundType soundType;
	public LobbySceneType lobbySceneType;
	public CreateParam.TYPE_CPE cpeType;
	public DUserFriend userInfo;
	public Dictionary<string, object> gatchatResultJson;
}
