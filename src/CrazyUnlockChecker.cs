/*
 * Tracks chapter IDs in UserStorage: IsUnlock is true only when the ID is absent, and
 * AddAtUnlockList appends it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrazyUnlockChecker {
	public bool IsUnlock(int _chapterID) {
		List<int> _list = new List<int>(UserStorage.Game.unlockCrazyList);
		return -1 == _list.FindIndex((e) => {
			return e == _chapterID;
		});
	}

	public void AddAtUnlockList(int _chapterID) {
		UserStorage.Game.unlockCrazyList = new List<int>(UserStorage.Game.unlockCrazyList) { _chapterID }.ToArray();
	}
}
