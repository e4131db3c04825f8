/*
 * Warms up stage blocks and game effects by spawning one copy of each at the stage point and
 * keeping them active for about a second while a dedicated camera is on, then hiding them. Load
 * builds the copies and wraps each in a ResourceInfo, which disables and records their enabled
 * colliders and audio sources. Load_Coroutine then activates everything, waits, turns the camera
 * off, deactivates the copies and calls the supplied callback. The camera-depth and object-pool
 * layer helpers keep their saved state in the two dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ResourcePreLoader : MonoBehaviour
{
	/// <summary>
	/// This camera is made inactive in Awake and is active only during Load_Coroutine.
	/// </summary>
	[SerializeField] private Camera loadCam;
	[SerializeField] private Transform stage;

	private class ResourceInfo
	{
		private GameObject target;
		private Transform stage;

		private List<GameObject> enabledTargets = new List<GameObject>();
		private List<ParticleSystem> particles = new List<ParticleSystem>();
		private List<Collider> colliders = new List<Collider>();
		private List<Animation> animations = new List<Animation>();
		private List<AudioSource> sounds = new List<AudioSource>();

		public ResourceInfo(GameObject _target, Transform _stage)
		{
			target = _target;
			stage = _stage;

			var transforms = target.GetComponentsInChildren<Transform>(true);

			for (int i = 0; i < transforms.Length; ++i)
			{
				// Only objects that start inactive are recorded, and Enable later activates
				// exactly these.
				if (!transforms[i].gameObject.activeSelf)
				{
					enabledTargets.Add(transforms[i].gameObject);
				}
			}

			var particles = target.GetComponentsInChildren<ParticleSystem>(true);

			if (!particles.IsNullOrEmpty())
			{
				this.particles = new List<ParticleSystem>(particles);
			}

			var colliders = target.GetComponentsInChildren<Collider>(true);

			if (!colliders.IsNullOrEmpty())
			{
				for (int i = 0; i < colliders.Length; ++i)
				{
					// Only colliders that were enabled are disabled and recorded; already-disabled
					// ones are left alone. Nothing in this class re-enables them.
					if (colliders[i].enabled)
					{
						colliders[i].enabled = false;
						this.colliders.Add(colliders[i]);
					}
				}
			}

			var animations = target.GetComponentsInChildren<Animation>(true);

			if (!animations.IsNullOrEmpty())
			{
				this.animations = new List<Animation>(animations);
			}

			var sounds = target.GetComponentsInChildren<AudioSource>(true);

			if (!sounds.IsNullOrEmpty())
			{
				for (int i = 0; i < sounds.Length; ++i)
				{
					// As with colliders, enabled audio sources are switched off, so the copies
					// stay silent throughout the warm-up.
					if (sounds[i].enabled)
					{
						sounds[i].enabled = false;
						this.sounds.Add(sounds[i]);
					}
				}
			}
		}

		/// <summary>
		/// Enable activates the objects that started inactive and starts their particles and
		/// animations while the load camera is on. Colliders and audio stay disabled from
		/// construction.
		/// </summary>
		public void Enable()
		{
			target.transform.position = stage.position;

			for (int i = 0; i < enabledTargets.Count; ++i)
			{
				enabledTargets[i].SetActive(true);
			}

			for (int i = 0; i < particles.Count; ++i)
			{
				particles[i].Play();
			}

			for (int i = 0; i < animations.Count; ++i)
			{
				animations[i].Play();
			}
		}

		public void Disable()
		{
			// Disable deactivates the whole copy without destroying it, and ResourceInfo keeps its
			// reference to it.
			target.SetActive(false);
		}
	}
	// class ResourceInfo

	private List<ResourceInfo> resourceInfos = new List<ResourceInfo>();
	private List<CarGhost> ghosts = new List<CarGhost>();

	/// <summary>
	/// This starts as a no-op so it is never null. Load replaces it with the caller's callback,
	/// which Load_Coroutine invokes once at the end.
	/// </summary>
	private System.Action onEnd = () => { };

	private Dictionary<int, List<GameObject>> originLayers = new Dictionary<int, List<GameObject>>();
	private Dictionary<Camera, float> camInfos = new Dictionary<Camera, float>();

	private static ResourcePreLoader instance = null;
	/// <summary>
	/// This returns null until Awake has run, and each later Awake replaces the instance.
	/// </summary>
	public static ResourcePreLoader Get()
	{
		return instance;
	}

	public void Load(List<GameObject> _targetRoots, System.Action _onEnd)
	{
		onEnd = _onEnd;
		Vector3 stagePos = stage.position;

		for (int i = 0; i < _targetRoots.Count; ++i)
		{
			// Names are deduplicated per root, so a name repeated under one root is built once,
			// but under separate roots it is built once per root. For example, children Rock,
			// Rock, Tree and P_Sign_00_StartPoint yield Rock and Tree.
			List<string> checkContainer = new List<string>();

			for (int childIndex = _targetRoots[i].transform.childCount, _i = 0; _i < childIndex; ++_i)
			{
				var child = _targetRoots[i].transform.GetChild(_i);

				if (child.name == "P_Sign_00_StartPoint" ||
					child.name == "P_Sign_00_EndPoint" ||
					child.name == "P_Sign_00_EndPoint_R")
				{
					// The start and end sign objects are never pre-loaded.
					continue;
				}

				if (checkContainer.FindIndex(e => e == child.name) == -1)
				{
					checkContainer.Add(child.name);
				}
			}

			for (int j = 0; j < checkContainer.Count; ++j)
			{
				var instance = BuilderUtil.CreateBlock(
					checkContainer[j],
					stage,
					PrefabUtil.GetStagePrefabPath(checkContainer[j]),
					stagePos,
					Vector3.zero
				);

				// When CreateBlock returns null for a name, that name gets no ResourceInfo.
				if (null == instance)
				{
					continue;
				}

				resourceInfos.Add(new ResourceInfo(instance, stage));
			}
		}

		GameFX gameFX = FindObjectOfType<GameFX>();
		var gameFXList = gameFX.Instantiate();

		for (int i = 0; i < gameFXList.Count; ++i)
		{
			var recycle = gameFXList[i].GetComponent<AutoRecycleAfterSecond>();

			if (null != recycle)
			{
				recycle.enabled = false;
			}

			resourceInfos.Add(new ResourceInfo(gameFXList[i], stage));
		}

		StartCoroutine(Load_Coroutine());
	}
	// Load.

	private void Awake()
	{
		instance = this;

		// Starting the camera inactive means it renders nothing until Load_Coroutine turns it on.
		loadCam.gameObject.SetActive(false);
	} 
	// Awake.

	private IEnumerator Load_Coroutine()
	{
		loadCam.gameObject.SetActive(true);

		for (int i = 0; i < resourceInfos.Count; ++i)
		{
			resourceInfos[i].Enable();
		}

		for (int i = 0; i < ghosts.Count; ++i)
		{
			ghosts[i].SetAlpha(0.1f);
		}

		// The coroutine waits one frame and then one more second while the load camera is active,
		// before anything is hidden again.
		yield return null;
		yield return new WaitForSeconds(1f);

		loadCam.gameObject.SetActive(false);

		for (int i = 0; i < resourceInfos.Count; ++i)
		{
			resourceInfos[i].Disable();
		}

		onEnd();
	}
	// Load_Coroutine.

	private void SaveCamInfos()
	{
		var cams = FindObjectsOfType<Camera>();

		for (int i = 0; i < cams.Length; ++i)
		{
			// Dictionary.Add throws ArgumentException on a key that is already present, and
			// RestoreCamInfos never empties the map. This method can therefore record each camera
			// only once.
			camInfos.Add(cams[i], cams[i].depth);
		}
	}

	private void RestoreCamInfos()
	{
		foreach (var pair in camInfos)
		{
			pair.Key.depth = pair.Value;
		}
	}

	private void SaveObjectPoolInfoForRestore()
	{
		// Only the pool's direct children are grouped by their current layer; grandchildren are
		// not recorded.
		var objectPool = SingletonMB<ObjectPool>.instance.transform;

		for (int childIndex = objectPool.childCount, i = 0; i < childIndex; ++i)
		{
			var child = objectPool.GetChild(i).gameObject;

			if (!originLayers.ContainsKey(child.layer))
			{
				originLayers[child.layer] = new List<GameObject>();
			}

			originLayers[child.layer].Add(child);
		}

		if (!originLayers.ContainsKey(objectPool.gameObject.layer))
		{
			originLayers[objectPool.gameObject.layer] = new List<GameObject>();
		}

		originLayers[objectPool.gameObject.layer].Add(objectPool.gameObject);
	}

	private void RestoreObjectPoolInfo()
	{
		var objectPool = SingletonMB<ObjectPool>.instance.transform;
		objectPool.parent = null;
		objectPool.localPosition = Vector3.zero;

		foreach (var pair in originLayers)
		{
			List<GameObject> gs = pair.Value;

			for (int i = 0; i < gs.Count; ++i)
			{
				gs[i].SetLayer(pair.Key);
			}
		}

		// Emptying the map lets the next save start from a fresh record.
		originLayers.Clear();
	} 
}
