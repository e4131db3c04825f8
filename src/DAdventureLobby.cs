/*
 * Keeps adventure progress: chapter and stage limits, stars and mission flags per stage, star
 * totals per chapter, the lobby map and the selected stage. UpdateByJson recomputes the limits
 * and, when a stage list is present, the star tables. InitStage or SetStage then creates the
 * DAdventureStage and copies its chapter and stage ids into G.
 */
using UnityEngine;
using System.Collections.Generic;

public class DAdventureLobby
{
	public static int CHAPTER_LIMIT = 10;
	public static int STAGE_PER_CHAPTER = 10;

	public int openedChapterId { get; private set; }
	public int chapterLimit { get; private set; }
	public int stagePerChapter { get; private set; }
	public int stageLimit { get; private set; }
	public int starLimit { get; private set; }
	public int chapterStarLimit { get; private set; }
	public int totalStarBeforeAdv { get; private set; }
	public DMap map { get; private set; }
	public DAdventureStage stage { get; private set; }

	private Dictionary<int, int> stageStarList = new Dictionary<int, int>();
	private Dictionary<int, int> stageMissionList = new Dictionary<int, int>();
	private Dictionary<int, int> chapterStarList = new Dictionary<int, int>();

	public int GetStageStar (int _stageId)
	{
		return stageStarList.Has (_stageId) ? stageStarList[_stageId] : 0;
	}

	public bool IsMissionCleared (int _stageId)
	{
		return stageMissionList.Has (_stageId) ? stageMissionList[_stageId] == 1 : false;
	}

	public int GetChapterStar (int _chapterId)
	{
		return chapterStarList.Has (_chapterId) ? chapterStarList[_chapterId] : 0;
	}

	public void InitStage (int _stageId)
	{
		stage = new DAdventureStage (_stageId);
		G.chapterId = stage.chapterNo;
        G.stageId = stage.id;
	}

	public void SetStage (int _stageId)
	{
		// Clamps the request to the last stage; with stageLimit 50, SetStage(57) opens stage 50.
		InitStage (Mathf.Min (stageLimit, _stageId));
	}

	public void UpdateByJson (Dictionary<string, object> _json)
	{
		if (_json.Has ("openedChapter")) openedChapterId = int.Parse (_json["openedChapter"].ToString ());
		if (_json.Has ("lastChapter")) chapterLimit = int.Parse (_json["lastChapter"].ToString ());
		if (_json.Has ("spc")) stagePerChapter = int.Parse (_json["spc"].ToString ());
		// Uses the current field values, so limits missing from this JSON keep their earlier
		// values; spc 10 with lastChapter 5 gives stageLimit 50, starLimit 150 and
		// chapterStarLimit 30.
		stageLimit = stagePerChapter * chapterLimit;
		starLimit = stageLimit * 3;
		chapterStarLimit = stagePerChapter * 3;

		// Filling stages 1..stageLimit with 0 means the chapter loop below finds a key for every
		// stage.
		for (int i = 1; i <= stageLimit; ++i) {
			if (!stageStarList.Has (i)) stageStarList[i] = 0;
		}

		if (_json.Has ("stage")) {
			string[] starInfoList = (_json["stage"] as List<object>).ToStringArray ();
			for (int i = 0; i < starInfoList.Length; ++i) {
				// Each entry reads stageId:stars:mission, so "12:3:1" gives stage 12 three stars
				// and a cleared mission.
				string[] pair = starInfoList[i].Split (':');
				int stageId = int.Parse (pair[0]);
				stageStarList[stageId] = int.Parse (pair[1]);
				stageMissionList[stageId] = int.Parse (pair[2]);
			}
			for (int i = 1; i <= chapterLimit; ++i) {
				chapterStarList[i] = 0;
			}
			for (int i = 1; i <= stageLimit; ++i) {
				// Integer division: with 10 stages per chapter, stage 15 gives 14 / 10 = 1, plus
				// 1, so chapter 2. Every result stays within 1..chapterLimit, and the keys for
				// that range were set to zero just above.
				int chapterId = Mathf.FloorToInt ((i - 1) / stagePerChapter) + 1;
				chapterStarList[chapterId] += stageStarList[i];
			}
		}

		if (_json.Has ("map")) map = new DMap (_json["map"] as Dictionary<string, object>);
	}
}
