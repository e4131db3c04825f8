/*
 * Init spawns one inactive car per entry of the race lobby's ghost list, each at its start slot
 * and facing the start sign's direction, and adds it to both ghosts and userCars. StartRace or
 * ShowAllGhost later switch the cars on, and DestroyAllGhost removes them. The other methods walk
 * the ghosts list, so Init comes first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The recorded racers of a race or replay (G.LOBBY_RAC.stage.ghostUsers): it places them on the
/// start slots, starts and shows them, and counts those that finished. userCars are all racers,
/// the player's car first when there is one.
/// </summary>
public class GhostManager : MonoBehaviour
{
	[System.NonSerialized]
	public List<CarControl> userCars = new List<CarControl>();
	[System.NonSerialized]
	public bool isLoaded;

	List<CarGhost> ghosts = new List<CarGhost>();

	/// <summary>
	/// Counted afresh on each read; zero after DestroyAllGhost empties the list.
	/// </summary>
	public int finished
	{
		get { return ghosts.FindAll(e => e.finished).Count; }
	}

	public void Init(GameModeBase _mode, string _roadPath)
	{
		bool isReplay = _mode.mode == TYPE_GAME_MODE.raceReplay;
		// With a player car, ghost i is userCars[i + 1]; without one, it is userCars[i].
		if (_mode.ctlCar != null)
			userCars.Add(_mode.ctlCar);

		List<DUserGhost> users = G.LOBBY_RAC.stage.ghostUsers;
		Transform start = _mode.mgrTrack.startSignTransform;
		for (int i = 0; i < users.Count; i++)
		{
			DUserGhost user = users[i];
			GameObject go = ResourceUtil.CreateGameObject(null, PrefabUtil.GetCarModel(user.carMid, TYPE_CP_MODEL.ghost), AssetBundleSettings.instance.GetCarBundleName(user.carMid));
			// A model that fails to load still yields an empty object, so every user keeps a slot
			// and an index.
			if (go == null)
				go = new GameObject();
			go.name = "Ghost_" + i;
			go.transform.position = _mode.mgrTrack.GetStartPosition(i, isReplay);
			go.transform.rotation = Constants.ROTATIONS[start.rotation.ToDirIndex()];

			CarGhost ghost = go.GetComponent<CarGhost>();
			if (ghost == null)
				ghost = go.AddComponent<CarGhost>();
			ghost.Init(_mode, start, user);
			ghost.Load(user);
			// Hidden until StartRace or ShowAllGhost activates it.
			go.SetActive(false);

			ghosts.Add(ghost);
			userCars.Add(ghost);
		}
		isLoaded = true;
	}

	public void CreateRoadPathManager(string _roadPath)
	{
		foreach (CarGhost ghost in ghosts)
			ghost.CreateRoadPathManager(_roadPath);
	}

	public void StartRace(string _roadPath, TYPE_GAME_MODE _gameMode)
	{
		foreach (CarGhost ghost in ghosts)
		{
			ghost.gameObject.SetActive(true);
			ghost.StartRace(_roadPath, _gameMode);
		}
	}

	public void ShowAllGhost()
	{
		foreach (CarGhost ghost in ghosts)
			ghost.gameObject.SetActive(true);
	}

	public void DestroyAllGhost()
	{
		foreach (CarGhost ghost in ghosts)
			if (ghost != null)
				Destroy(ghost.gameObject);
		ghosts.Clear();
	}
}
