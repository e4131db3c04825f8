/*
 * Maps each sound type to an array of sound prefabs and returns a random one on request. On Awake,
 * Unity's random generator is seeded from the clock, and then the subclass's InitAllPool runs.
 * InitAllPool is expected to pool prefabs with InitPool and register them with AddSound. The
 * readonly size fields are values available to subclasses when they choose pool sizes.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class SoundRepositoryBase : MonoBehaviour {
	protected readonly int DEFAULT_SIZE = 2;
	protected readonly int JUMP_SIZE = 2;
	protected readonly int DOUBLE_JUMP_SIZE = 2;
	protected readonly int FEVER_START_SIZE = 2;
	protected readonly int FEVER_HIT_SIZE = 10;
	protected readonly int TELEPORT_SIZE = 2;
	protected readonly int OBSTACLE_HIT_SIZE = 2;
	protected readonly int BREAKABLE_HIT_SIZE = 3;
	protected readonly int STAGE_CLEAR_SIZE = 1;
	protected readonly int STAGE_FAIL_OIL_EMPTY_SIZE = 1;
	protected readonly int STAGE_FAIL_FALL_SIZE = 1;
	protected readonly int STAGE_FAIL_CRASH_SIZE = 2;
	protected readonly int CHECK_POINT_SIZE = 2;
	protected readonly int SIGN_BEST_SIZE = 10;
	protected readonly int SIGN_NORMAL_SIZE = 10;
	protected readonly int SIGN_BAD_SIZE = 3;
	protected readonly int SIGN_JUMP_SIZE = 3;
	protected readonly int GETTING_BIG_COIN_SIZE = 5;
	protected readonly int GETTING_COIN_SIZE = 10;
	protected readonly int GETTING_SCORE_ITEM_SIZE = 10;
	protected readonly int GETTING_BIG_SCORE_ITEM_SIZE = 5;
	protected readonly int GETTING_FIELD_ITEM_SIZE = 3;
	protected readonly int OUT_OF_GAS_SIZE = 2;
	protected readonly int GETTING_MISSION_ITEM_SIZE = 2;
	protected readonly int CHECK_POINT_APPER_SIZE = 2;
	protected readonly int SCENE_PORTAL_SIZE = 2;
	protected readonly int FOOT_STEP_SIZE = 5;
	protected readonly int FOOT_STEP_DESERT_SIZE = 5;
	protected readonly int FOOT_STEP_GRAVEL_SIZE = 5;
	protected readonly int FOOT_STEP_SNOW_SIZE = 5;
	protected readonly int FOOT_STEP_WATER_SIZE = 5;
	protected readonly int PAUSE_SIZE = 2;
	protected readonly int SIGN_RESULT_SIZE = 15;
	protected readonly int SIGN_RESULT_FANFARE_SIZE = 1;

	/// <summary>
	/// Must be assigned before AddSound or GetSoundPrefab is used, because nothing in this class
	/// creates it.
	/// </summary>
	protected Dictionary<int, GameObject[]> soundPrefabList;

	public virtual GameObject GetSoundPrefab(SoundType _soundType) {
		int key = (int)_soundType;
		// An unregistered sound type returns null, and so does a registered but empty array.
		if (!soundPrefabList.ContainsKey(key)) return null;

		return Pick(soundPrefabList[key]);
	}

	protected GameObject[] InitPool(GameObject[] _soundPrefabs) {
		return InitPool(_soundPrefabs, 1);
	}

	/// <summary>
	/// Creates a sound pool of _poolSize for every prefab in the array. It returns the same array,
	/// so the call can be nested directly inside AddSound.
	/// </summary>
	protected GameObject[] InitPool(GameObject[] _soundPrefabs, int _poolSize) {
		for (int i = 0; i < _soundPrefabs.Length; i++) {
			_soundPrefabs[i].CreatePool_Sound(_poolSize);
		}
		return _soundPrefabs;
	}

	protected void AddSound(SoundType _soundType, GameObject[] _sounds) {
		// Dictionary.Add throws if the same sound type is registered twice.
		soundPrefabList.Add((int)_soundType, _sounds);
	}

	protected abstract void InitAllPool();

	private void Awake() {
		// Casting the long tick count to int in an unchecked context keeps only its low 32 bits.
		// That is enough for a varying seed.
		UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
		InitAllPool();
	}

	private GameObject Pick(GameObject[] _soundList) {
		if (_soundList.Length == 0) {
			return null;
		}
		// The int overload of Range excludes the maximum, so an array of 3 yields index 0, 1 or 2.
		int index = UnityEngine.Random.Range(0, _soundList.Length);
		return _soundList[index];
	}
}
