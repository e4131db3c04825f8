/*
 * Plays every sound of the game from one scene-wide object: scene BGM playlists and ambient loops
 * that cross-fade on SCENE_CHANGE, in-game music built at stage load and started at GAME_START,
 * and short SFX spawned from prefabs for UI and gameplay events. Init clears the per-scene UI
 * sound table and subscribes all handlers to G.ED, and the handlers turn each event into one of
 * the private PlaySound_* calls. Every spawned SFX is kept in playingSfxList and reclaimed by
 * Update once it stops, while BGM and ambient sources are destroyed after their fade. The SFX
 * setting drives AudioListener.volume; BGM and ambient sources ignore the listener and instead get
 * their authored volume times a setting. Fades are coroutines that step 5% of the range every 0.1
 * seconds, with at most one running per source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SoundManager : SingletonMB<SoundManager>
{
	/// <summary>
	/// Fallback track name that GetBgmName uses for a game scene when no StageSetting is found.
	/// </summary>
	public static string GetDefaultBgmName()
	{
		return "BGM_GameStage";
	}
	
	/// <summary>
	/// Resources folder for BGM that is not in an asset bundle; CreateBGM appends a slash and the
	/// track name.
	/// </summary>
	private readonly string BASE_BGM_PATH = "Sound/BGM";
	/// <summary>
	/// Resources folder for ambient loops; CreateAmbientSound loads AS_ followed by the stage's
	/// AMBIENT_SOUND_TYPE name from it.
	/// </summary>
	private readonly string BASE_AMBIENT_SOUND_PATH = "Sound/AS";
	
	/// <summary>
	/// Authored volume of the current BGM, captured before it is scaled; GetBgmVolume multiplies it
	/// by the user setting.
	/// </summary>
	private float					bgmVolumeSource;
	private TYPE_SCENE				sceneType = TYPE_SCENE.None;
	/// <summary>
	/// oldBgmSound is the track fading out and curBgmSound the one playing or fading in; inGameBgm
	/// is built at stage load and started at GAME_START, and Update never advances the playlist
	/// while it is current.
	/// </summary>
	private AudioSource				oldBgmSound = null;
	private AudioSource				curBgmSound = null;
	private AudioSource				inGameBgm = null;
	/// <summary>
	/// Playlist of the current scene; Update plays its entries in order, removing each one when it
	/// stops.
	/// </summary>
	private List<AudioSource>		curSceneBgmList;
	/// <summary>
	/// Set by MuteBgm and read by PlaySound_NextBGM, so a track that starts while muted starts
	/// silent.
	/// </summary>
	private bool					mute = false;
	
	/// <summary>
	/// Authored volume of the current ambient loop, the ambient counterpart of bgmVolumeSource, but
	/// scaled by the SFX setting.
	/// </summary>
	private float					asVolumeSource;
	private AudioSource				oldAs = null;
	private AudioSource				curAs = null;
	private AudioSource				inGameAs = null;

	/// <summary>
	/// At most one fade coroutine per source: FadeIn and FadeOut stop the earlier one before
	/// starting, so two fades never fight over one volume.
	/// </summary>
	private Dictionary<AudioSource, Coroutine> fadeInOutCoroutines = new Dictionary<AudioSource, Coroutine>();		// for cancel task
	
	/// <summary>
	/// Pooled UI sound prefabs by type, filled by the InitSFX methods on each scene change and
	/// emptied by Reset.
	/// </summary>
	private Dictionary<SoundType, GameObject> uiSfxList = new Dictionary<SoundType, GameObject>();
	
	/// <summary>
	/// Every SFX spawned here, looping ones included; RemoveSound uses membership in this list to
	/// choose Recycle over Destroy.
	/// </summary>
	private List<AudioSource> playingSfxList = new List<AudioSource>();
	/// <summary>
	/// Scratch copy reused each frame so Update can remove from playingSfxList while walking it.
	/// </summary>
	private List<AudioSource> playingSfxListForUpdate = new List<AudioSource>();
	
	/// <summary>
	/// Authored volumes of the current teleport sounds, index-matched to teleportSoundList and
	/// cleared at TELEPORT_END.
	/// </summary>
	private List<float>		  teleportSoundSourceVolumeList = new List<float>(2);
	private List<AudioSource> teleportSoundList;
	
	/// <summary>
	/// Set at CAR_INIT; the Cubie SFX path and the footstep handlers dereference these, so in-game
	/// sound events must come after that event.
	/// </summary>
	private CarControl					  carCtrl;
	private InGameSfxRepositoryBase		  inGameSfxRepositoryBase;
	private CubieSfxRepository			  cubieSfxRepository;
	
	/// <summary>
	/// User volume settings, read from UserStorage in Awake and again on the volume-change events.
	/// </summary>
	private float baseVolumeBgm			= 0;
	private float baseVolumeSfx			= 0;

	/// <summary>
	/// Sources of one looping sound type with the volumes they had when started, index-matched so
	/// StopLoopingSound can fade each from its own level.
	/// </summary>
	private class LoopingSound
	{
		public List<AudioSource>	soundList;
		public List<float>			originVolumeList;

		public LoopingSound(List<AudioSource> _soundList, List<float> _originVolumeList)
		{
			this.soundList = _soundList;
			this.originVolumeList = _originVolumeList;
		}
	}

	/// <summary>
	/// One entry per looping type; a type already present is not started again.
	/// </summary>
	private Dictionary<SoundType, LoopingSound> loopingSounds = new Dictionary<SoundType, LoopingSound>();

	private SoundType oldItemUsingSound = SoundType.None;		// ItemUsing_loop 중복 방지용
	
	
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// Initialize
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	public void Init(TYPE_SCENE _sceneType)
	{
		// Reset runs first so the InitSFX methods can Add to uiSfxList again without a
		// duplicate-key exception.
		Reset();
		
		// GetBgmName and CreateBgmList read this later, including at stage load.
		this.sceneType = _sceneType;
		
		AddListeners();
	}
	
	/// <summary>
	/// Plays a caller-supplied playlist in place of the current one; expects at least one source,
	/// since its first entry starts at once.
	/// </summary>
	public void PlayBgm(List<AudioSource> _bgmList)
	{
		RemoveBgms();
		
		this.curSceneBgmList = _bgmList;
		
		for(int i = 0; i < curSceneBgmList.Count; ++i)
		{
			// Parenting under this object keeps the sources alive with the manager, and ignoring
			// listener volume keeps the SFX setting from scaling music.
			curSceneBgmList[i].transform.parent = this.transform;
			curSceneBgmList[i].ignoreListenerVolume = true;
		}

		// Cross-fades from whatever was playing; the other entries are started by Update as each
		// one ends.
		PlaySound_BGM(curSceneBgmList[0]);
	}
	
	/// <summary>
	/// Both fade in from silence to their setting-scaled volume over about two seconds.
	/// </summary>
	public void FadeInBgm()
	{
		FadeIn(curBgmSound, GetBgmVolume());
		FadeIn(curAs, GetAmbientSoundVolume());
	}
	
	/// <summary>
	/// Fades both without destroying them, so FadeInBgm can bring the same sources back.
	/// </summary>
	public void FadeOutBgm()
	{
		FadeOut(curBgmSound, GetBgmVolume(), false);
		FadeOut(curAs, GetAmbientSoundVolume(), false);
	}
	
	/// <summary>
	/// Needs a current BGM, as curBgmSound is written without a null check. Every playlist entry is
	/// zeroed too, and the flag makes PlaySound_NextBGM start the next track silent.
	/// </summary>
	public void MuteBgm()
	{
		this.curBgmSound.volume = 0f;
		if(null != curAs)
		{
			this.curAs.volume = 0f;
		}
		
		if(!curSceneBgmList.IsNullOrEmpty())
		{
			for(int i = 0; i < curSceneBgmList.Count; ++i)
			{
				curSceneBgmList[i].volume = 0f;
			}
		}
		
		this.mute = true;
	}
	
	/// <summary>
	/// Undoes MuteBgm with the current setting-scaled volumes; every playlist entry gets the
	/// current track's scaled volume.
	/// </summary>
	public void RestoreMuteBgm()
	{
		this.curBgmSound.volume = GetBgmVolume();
		if(null != curAs)
		{
			this.curAs.volume = GetAmbientSoundVolume();
		}
		
		if(!curSceneBgmList.IsNullOrEmpty())
		{
			for(int i = 0; i < curSceneBgmList.Count; ++i)
			{
				curSceneBgmList[i].volume = GetBgmVolume();
			}
		}
		
		this.mute = false;
	}
	
	/// <summary>
	/// Only SFX go quiet: BGM and ambient sources set ignoreListenerVolume, so AudioListener.volume
	/// does not reach them.
	/// </summary>
	public void MuteSfx()
	{
		AudioListener.volume = 0f;
	}
	
	public void RestoreMuteSfx()
	{
		AudioListener.volume = this.baseVolumeSfx;
	}
	
	public void StopBgm()
	{
		RemoveBgms();
	}
	
	/// <summary>
	/// Destroys the ambient loop at once, with no fade, and forgets both the current and the
	/// pending in-game ambient.
	/// </summary>
	public void StopAs()
	{
		if(null != curAs)
		{
			RemoveSound(curAs);
		}
		
		this.curAs = null;
		this.inGameAs = null;
	}
	
	public void PlaySound(GameObject _soundPrefab)
	{
		PlaySound(_soundPrefab, null);
	}

	/// <summary>
	/// Spawns a one-shot and tracks it so Update reclaims it when it ends. With a pivot it is
	/// parented there and its local transform reset, so it sits on and follows the pivot.
	/// </summary>
	public void PlaySound(GameObject _soundPrefab, Transform _pivot)
	{
		AudioSource audioSource = PrefabUtil.CreateSfx(_soundPrefab);
		
		audioSource.Play();
		playingSfxList.Add(audioSource);
		
		if(null != _pivot)
		{
			audioSource.transform.parent = _pivot;
			audioSource.transform.localPosition = Vector3.zero;
			audioSource.transform.localScale = Vector3.one;
			audioSource.transform.localRotation = Quaternion.identity;
		}
	}
	
	/// <summary>
	/// Applies the saved SFX setting to the listener before any sound plays; the BGM setting is
	/// only stored for GetBgmVolume.
	/// </summary>
	private void Awake()
	{
		this.baseVolumeBgm = UserStorage.Setting.bgmVolume;
		this.baseVolumeSfx = UserStorage.Setting.sfxVolume;
		AudioListener.volume = this.baseVolumeSfx;
	}
	
	private void Update()
	{
		// Walks a copy because RemoveSound removes entries from playingSfxList. A destroyed source
		// compares equal to null in Unity, so it is dropped as well as one that has finished.
		playingSfxListForUpdate.Clear();
		
		for(int i = 0; i < playingSfxList.Count; ++i)
		{
			playingSfxListForUpdate.Add(playingSfxList[i]);	
		}
		
		for(int i = 0; i < playingSfxListForUpdate.Count; ++i)
		{
			if(null == playingSfxListForUpdate[i] || !playingSfxListForUpdate[i].isPlaying)
			{
				RemoveSound(playingSfxListForUpdate[i]);
			}
		}
		
		// Playlist advance: when a track other than the in-game one stops, it leaves the list and
		// the next entry starts. In the title scene BGM_Title plays first and BGM_Title_1 follows;
		// after the last track the list is empty and nothing more starts.
		if(curBgmSound != inGameBgm && null != curBgmSound && !curBgmSound.isPlaying)
		{
			curSceneBgmList.Remove(curBgmSound);
			if(0 < curSceneBgmList.Count)
			{
				PlaySound_NextBGM(curSceneBgmList[0]);
			}
		}
	}
	
	/// <summary>
	/// Tracked SFX go back through Recycle and leave playingSfxList; anything else, such as BGM and
	/// ambient sources, is destroyed.
	/// </summary>
	private void RemoveSound(AudioSource _sound)
	{
		if(playingSfxList.Contains(_sound))
		{
			if(_sound != null && _sound.gameObject != null)
			{
				_sound.gameObject.Recycle();
			}
			
			playingSfxList.Remove(_sound);
		}
		else
		{
			if(_sound != null && _sound.gameObject != null)
			{
				Destroy(_sound.gameObject);
			}
		}
	}

	/// <summary>
	/// Destroys every tracked SFX, looping ones included, instead of recycling it, then empties the
	/// list.
	/// </summary>
	private void RemoveAllSfx()
	{
		for(int i = 0; i < playingSfxList.Count; ++i)
		{
			Destroy(playingSfxList[i].gameObject);
		}
		
		playingSfxList.Clear();
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// AddListeners
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void AddListeners()
	{
		////////////////////////////////////////////////////////////////////////////////////////////////////////
		// UI
		////////////////////////////////////////////////////////////////////////////////////////////////////////
		
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_BGM_VOLUME, OnChangeBgmVolume);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_SFX_VOLUME, OnChangeSfxVolume);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_EXIT_INGAME, OnClickExitInGame);
		
		// UI common
		G.ED.AddEventListener<EUIEvent>(CubieEventType.PLAY_SFX_UI, OnPlaySfx_UI);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.START_POPUP_OPENING_TWEEN, OnStartOpeningPopup);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.START_POPUP_CLOSING_TWEEN, OnStartClosingPopup);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.ITEM_INFO_OPEN, OnItemInfoOpen);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.ITEM_INFO_CLOSE, OnItemInfoClose);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_OBJECT_BUTTON, OnClickObjectButton);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_LOBBY_ADV_STAGE, OnClickLobbyAdvStage);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.HIT_SPIN_ARROW, OnHitSpinArrow);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_ANDROID_BACK_BUTTON, OnClickAndroidBackButton);

		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_CHAPTER_FOCUS, OnChangeChapterFocus);
		
		// UI tutorial
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_TUTORIAL, OnClickTutorial);
		
		////////////////////////////////////////////////////////////////////////////////////////////////////////
		// Game
		////////////////////////////////////////////////////////////////////////////////////////////////////////
		
		G.ED.AddEventListener<ESceneEvent>(CubieEventType.SCENE_CHANGE, OnChangeScene);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.COMPLETE_INGAME_STAGE_LOAD, OnCompleteInGameStageLoad);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.CAR_INIT, OnCubieInit);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_START, OnGameStart);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.CHANGE_STAGE, OnChangeStage);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_OVER_FX, OnDamage);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.ENERGY_EMPTY, OnEnergyEmpty);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.BATTERY_REVIVE_SHOW, OnBatteryReviveShow);
		
		// cubie
		G.ED.AddEventListener<EGameEvent>(CubieEventType.PLAY_ANI_SOUND, OnPlayAniSound);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.PLAY_ANI_SOUND_OBSTACLE, OnPlayAniSoundObstacle);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.PLAY_FOOT_STEP_SOUND, OnPlayFootStepSound);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.PLAY_FOOT_STEP_LEFT_SOUND, OnPlayFootStepLeftSound);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.PLAY_FOOT_STEP_RIGHT_SOUND, OnPlayFootStepRightSound);
		
		// effect
		G.ED.AddEventListener<EGameEvent>(CubieEventType.FIRE_SIGN_RESULT, OnFireSignResult);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.FIRE_SIGN_RESULT_FANFARE, OnFireSignResultFanfare);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.START_FLYING_BY_OBSTACLE, OnStartFlyingByObstacle);
		
		// control action
		G.ED.AddEventListener<EJumpEvent>(CubieEventType.JUMP, OnJump);
		
		// action
		G.ED.AddEventListener<EActionEvent>(CubieEventType.CHECK_POINT, OnCheckPoint);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.CHECK_POINT_LEFT_ON, OnCheckPointLeftOn);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.CHECK_POINT_RIGHT_ON, OnCheckPointRightOn);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.TELEPORT_START, OnTeleportStart);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.TELEPORT_END, OnTeleportEnd);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.PAUSE_START, OnPauseStart);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.PAUSE_END, OnPauseEnd);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.TURN, OnTurn);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.TURN_NOT_FIRST, OnTurnNotFirst);
		G.ED.AddEventListener<EActionEvent>(CubieEventType.COMBO, OnCombo);
		
		// item
		G.ED.AddEventListener<EFeverEvent>(CubieEventType.FEVER_START, OnNitro);
		// Start and end of fever share one handler, which tells them apart by the event's type
		// value.
		G.ED.AddEventListener<EFeverEvent>(CubieEventType.FEVER_END, OnNitro);
		
		// obstacle
		G.ED.AddEventListener<EHitObstacleEvent>(CubieEventType.IGNORE_OBSTACLE, OnEvent_IgnoreObstacle);
		G.ED.AddEventListener<EHitObstacleEvent>(CubieEventType.EXPLOSION_OBSTACLE, OnEvent_ExplosionObstacle);
		G.ED.AddEventListener<EHitObstacleEvent>(CubieEventType.HIT_OBSTACLE, OnEvent_HitObstacle);
		G.ED.AddEventListener<EHitObstacleEvent>(CubieEventType.CRASH_OBSTACLE, OnEvent_CrashObstacle);
		G.ED.AddEventListener<EHitObstacleEvent>(CubieEventType.PRESS_OBSTACLE, OnEvent_PressObstacle);
		
		// field item
		G.ED.AddEventListener<EHitItemEvent>(CubieEventType.SCORE, OnGetScore);
		G.ED.AddEventListener<EHitItemEvent>(CubieEventType.BIG_SCORE, OnGetBigScore);
		G.ED.AddEventListener<EHitItemEvent>(CubieEventType.BATTERY, OnGetBattery);
		G.ED.AddEventListener<EHitItemEvent>(CubieEventType.FIELD_ITEM, OnGetItem);
		G.ED.AddEventListener<EHitItemEvent>(CubieEventType.COIN, OnGetCoin);
		G.ED.AddEventListener<EHitItemEvent>(CubieEventType.BIG_COIN, OnGetBigCoin);
		G.ED.AddEventListener<EBatteryEvent>(CubieEventType.ENERGY_ONE_REMAIN, OnEnergyOneRemain);

		// using item
		G.ED.AddEventListener<EParamEvent>(CubieEventType.START_SHIELD, OnStartShield);
		G.ED.AddEventListener<EParamEvent>(CubieEventType.END_SHIELD, OnEndShield);
		G.ED.AddEventListener<EParamEvent>(CubieEventType.START_GIANT, OnStartGiant);
		G.ED.AddEventListener<EParamEvent>(CubieEventType.END_GIANT, OnEndGiant);
		G.ED.AddEventListener<EParamEvent>(CubieEventType.START_SCORE2x, OnStartScore2x);
		G.ED.AddEventListener<EParamEvent>(CubieEventType.END_SCORE2x, OnEndScore2x);
		G.ED.AddEventListener<EParamEvent>(CubieEventType.START_MAGNET, OnStartMagnet);
		G.ED.AddEventListener<EParamEvent>(CubieEventType.END_MAGNET, OnEndMagnet);
		
		// Obstacle <--> Item
		G.ED.AddEventListener<EGameEvent>(CubieEventType.INIT_OBSTACLE, OnInitObstacle);
		// Both obstacle init events only register sound types with ObstacleSfxRepository.
		G.ED.AddEventListener<EGameEvent>(CubieEventType.INIT_OBSTACLE_CONTROL, OnInitObstacle);
		G.ED.AddEventListener<EGameEvent>(CubieEventType.INIT_GIMMICK, OnInitGimmick);
		
		// stage score
		G.ED.AddEventListener<EGameEvent>(CubieEventType.INGAME_CLEAR, OnInGameClear);
		
		// stage fail
		G.ED.AddEventListener<EGameEvent>(CubieEventType.INGAME_FAIL, OnInGameFail);
		
		// item control
		G.ED.AddEventListener<EGameEvent>(CubieEventType.END_CHANGING_OBSTACLE_INTO_ITEM, OnEndChangingObstacleIntoItem);
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// Reset
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void Reset()
	{
		// Only the UI table and the pending in-game sources are cleared; playing BGM, ambient and
		// SFX keep running.
		uiSfxList.Clear();
		
		this.inGameAs = null;
		this.inGameBgm = null;
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// Create Objects
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private List<AudioSource> CreateBgmList()
	{
		List<string> bgmNameList = new List<string>();
		List<AudioSource> bgmList = new List<AudioSource>();
		
		// The title scene gets a two-track playlist; every other scene gets the single track from
		// GetBgmName, for example BGM_Lobby for Lobby.
		if(TYPE_SCENE.Title == sceneType)
		{
			bgmNameList.Add("BGM_Title");
			bgmNameList.Add("BGM_Title_1");
		}
		else
		{
			bgmNameList.Add(GetBgmName(sceneType));
		}
		
		for(int i = 0; i < bgmNameList.Count; ++i)
		{
			bgmList.Add(CreateBGM(bgmNameList[i]));
		}
		
		return bgmList;
	}
	
	private AudioSource CreateBGM(string _bgmName)
	{
		AudioSource bgm = null;
		string bundleName = AssetBundleSettings.instance.GetBundleName(_bgmName);
		
		// An empty bundle name means the track is requested by its full BASE_BGM_PATH path with no
		// bundle; otherwise it is requested by bare name from that bundle.
		if(string.IsNullOrEmpty(bundleName))
		{
			bgm = ResourceUtil.CreateAudioSource(this.transform, string.Format("{0}/{1}", BASE_BGM_PATH, _bgmName), string.Empty);
		}
		else
		{		
			bgm = ResourceUtil.CreateAudioSource(this.transform, _bgmName, bundleName);	
		}
		
		if(null == bgm)
		{
			return null;
		}
		
		// Music ignores AudioListener.volume, which carries the SFX setting.
		bgm.ignoreListenerVolume = true;
		return bgm;
	}
	
	/// <summary>
	/// Also hands the new source's GameObject to the scene's StageSetting, so it expects both a
	/// StageSetting in the scene and a created source.
	/// </summary>
	private AudioSource CreateGameBGM(string _bgmName)
	{
		AudioSource bgm = CreateBGM(_bgmName);
		StageSetting stageSetting = FindObjectOfType<StageSetting>();
		stageSetting.bgm = bgm.gameObject;

		return bgm;
	}

	private AudioSource CreateAmbientSound()
	{
		StageSetting stageSetting = FindObjectOfType<StageSetting>();
		// No StageSetting, or an ambient type of None, yields null, which PlaySound_Ambient treats
		// as fading out the old loop with nothing new.
		if(null == stageSetting)
		{
			return null;
		}
		
		AMBIENT_SOUND_TYPE ambientSoundType = stageSetting.ambientSoundType;
		if(ambientSoundType == AMBIENT_SOUND_TYPE.None)
		{
			return null;
		}
		
		string path = string.Format("{0}/AS_{1}", BASE_AMBIENT_SOUND_PATH, ambientSoundType.ToString());
		AudioSource ambientSound = ResourceUtil.CreateAudioSource(this.transform, path, string.Empty);

		if(null != ambientSound)
		{
			ambientSound.ignoreListenerVolume = true;
			// The authored volume is captured before it is overwritten: authored 0.6 with an SFX
			// setting of 0.5 plays at 0.3.
			this.asVolumeSource = ambientSound.volume;
			ambientSound.volume = GetAmbientSoundVolume();
		}

		return ambientSound;
	}

	/// <summary>
	/// Lobby-only UI sounds; these types are playable only after a Lobby scene change has loaded
	/// them.
	/// </summary>
	private void InitSFX_Lobby()
	{
		GameObject prefab = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_Lobby_Rotation");
		prefab.CreatePool(6);
		uiSfxList.Add(SoundType.LobbyRotation, prefab);

		GameObject prefab1 = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_ObjectButton");
		prefab1.CreatePool(1);
		uiSfxList.Add(SoundType.ObjectButton, prefab1);

		GameObject prefab3 = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_LobbyAdvStageSelection");
		prefab3.CreatePool(1);
		uiSfxList.Add(SoundType.LobbyAdvStageSelection, prefab3);

		GameObject prefab4= ResourceUtil.Load<GameObject>("Sound/SFX/SFX_HitSpinArrow");
		prefab4.CreatePool(7);
		uiSfxList.Add(SoundType.HitSpinArrow, prefab4);

		GameObject EffectPrefab = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_ChangeChapterFocus");
		EffectPrefab.CreatePool(6);
		uiSfxList.Add(SoundType.ChangeChapterFocus, EffectPrefab);
	}

	/// <summary>
	/// Loaded only during the in-game tutorial; a CLICK_TUTORIAL anywhere else finds no
	/// TutorialClick entry.
	/// </summary>
	private void InitSFX_Tutorial()
	{
		GameObject prefab = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_TutorialClick");
		prefab.CreatePool(1);
		uiSfxList.Add(SoundType.TutorialClick, prefab);
	}
	
	/// <summary>
	/// Popup, item-info and back-button sounds, loaded in every scene that gets past
	/// OnChangeScene's early return.
	/// </summary>
	private void InitSFX_Common_UI()
	{
		GameObject prefab = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_PopupOpen");
		prefab.CreatePool(2);
		uiSfxList.Add(SoundType.PopupOpen, prefab);
		
		GameObject prefab2 = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_GetKey");
		prefab2.CreatePool(2);
		uiSfxList.Add(SoundType.GetKey, prefab2);
		
		GameObject prefab3 = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_PopupDrop");
		prefab3.CreatePool(2);
		uiSfxList.Add(SoundType.PopupDrop, prefab3);
		
		GameObject prefab4 = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_PopupReward");
		prefab4.CreatePool(2);
		uiSfxList.Add(SoundType.PopupReward, prefab4);
		
		GameObject prefab5 = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_PopupClose");
		prefab5.CreatePool(2);
		uiSfxList.Add(SoundType.PopupClose, prefab5);

		GameObject prefab7 = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_Move");
		prefab7.CreatePool(1);
		uiSfxList.Add(SoundType.Move, prefab7);

		GameObject prefab8 = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_GetCubistal");
		prefab8.CreatePool(1);
		uiSfxList.Add(SoundType.GetCubistal, prefab8);
		
		GameObject prefab9 = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_ItemInfoOpen");
		prefab9.CreatePool(3);
		uiSfxList.Add(SoundType.ItemInfoOpen, prefab9);

		GameObject prefab12 = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_ItemInfoClose");
		prefab12.CreatePool(3);
		uiSfxList.Add(SoundType.ItemInfoClose, prefab12);
		
		// 안드로이드 사용자 뒤로가기.. 보강
		GameObject prefab13 = ResourceUtil.Load<GameObject>("Sound/SFX/SFX_AndroidBackButton");
		prefab13.CreatePool(1);
		uiSfxList.Add(SoundType.AndroidBackButton, prefab13);
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// Get / Set
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private float GetBgmVolume()
	{
		// Authored volume times the user BGM setting, for example 0.8 × 0.5 = 0.4.
		return this.bgmVolumeSource * this.baseVolumeBgm;
	}
	
	private float GetAmbientSoundVolume()
	{
		// Ambient follows the SFX setting, not the BGM one.
		return this.asVolumeSource * this.baseVolumeSfx;
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// 소리 플레이. SFX는 별도 컬렉션없이 인스턴스들만 관리해야함
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void PlaySound_Ambient(AudioSource _as)
	{
		// The incoming loop becomes current at once, so later volume changes act on it even while
		// the cross-fade runs.
		this.oldAs = this.curAs;
		this.curAs = _as;
		
		if(null == _as)
		{
			// Null incoming means the old loop fades out over about two seconds and is destroyed.
			FadeOut(this.oldAs, GetAmbientSoundVolume(), true);
			return;
		}
		else
		{
			if(null != this.oldAs)
			{
				// With an old loop, the new one starts silent and the shared cross-fade brings it
				// in; with none, it starts straight at its scaled volume.
				StartCoroutine(CrossFadeBgm(this.curAs, this.oldAs, GetAmbientSoundVolume(), true));
			}
			else
			{
				this.curAs.volume = GetAmbientSoundVolume();
				this.curAs.Play();
			}
		}
	}
	
	private void PlaySound_BGM(AudioSource _bgm)
	{
		oldBgmSound = curBgmSound;
		curBgmSound = _bgm;
		
		if(null == curBgmSound)
		{
			FadeOut(this.oldBgmSound, GetBgmVolume(), true);
			return;
		}
		
		// Read before any change, while curBgmSound still holds its authored volume; every volume
		// written to it later is already scaled.
		this.bgmVolumeSource = curBgmSound.volume;
		
		if(null != oldBgmSound)
		{
			// The old track fades out and is destroyed while the new one fades in.
			StartCoroutine(CrossFadeBgm(this.curBgmSound, this.oldBgmSound, GetBgmVolume(), true));
		}
		else
		{
			curBgmSound.volume = GetBgmVolume();
			curBgmSound.Play();
		}
	}
	
	/// <summary>
	/// Plays the next playlist track without a cross-fade: the old one fades out over about two
	/// seconds and is destroyed, while the new one starts at once at its scaled volume, or silent
	/// while muted.
	/// </summary>
	private void PlaySound_NextBGM(AudioSource _bgm)
	{
		this.oldBgmSound = this.curBgmSound;
		this.curBgmSound = _bgm;
		
		if(null != this.oldBgmSound)
		{
			FadeOut(this.oldBgmSound, GetBgmVolume(), true);
		}
		
		if(this.mute)
		{
			this.curBgmSound.volume = 0f;
		}
		else
		{
			this.curBgmSound.volume = GetBgmVolume();
		}
		
		this.curBgmSound.Play();
	}
	
	/// <summary>
	/// Starts in-game music directly, with no fade, as the only playlist entry; the previous track
	/// is left to the fade OnChangeScene began. A null source leaves curBgmSound null and the
	/// playlist empty.
	/// </summary>
	private void PlaySound_GameBGM(AudioSource _bgm)
	{

		this.curBgmSound = _bgm;
		
		this.curSceneBgmList = new List<AudioSource>();
		
		if(null == curBgmSound)
		{
			return;
		}
		
		curSceneBgmList.Add(this.curBgmSound);
		
		this.bgmVolumeSource = curBgmSound.volume;
		curBgmSound.volume = GetBgmVolume();
		curBgmSound.Play();

	}
	
	/// <summary>
	/// Plays the type from two repositories at once: the shared in-game one, which must be set, and
	/// the car's own when present. Either is skipped when CreateSfx yields null, so the result
	/// holds zero, one or two playing, tracked sources, which callers keep to manage loops and
	/// fades.
	/// </summary>
	private List<AudioSource> PlaySound_SFX_Cubie(SoundType _soundType)
	{
		List<AudioSource> createdSFXs = new List<AudioSource>();
		
		// 1. 로비조각 사운드
		AudioSource sfx1 = PrefabUtil.CreateSfx(inGameSfxRepositoryBase.GetSoundPrefab(_soundType));
		if(null != sfx1)
		{
			createdSFXs.Add(sfx1);
		}
		
		// 2. 해당 스테이지에 선택된 큐비 사운드
		if(null != this.cubieSfxRepository)
		{
			AudioSource sfx2 = PrefabUtil.CreateSfx(cubieSfxRepository.GetSoundPrefab(_soundType));
			if(null != sfx2)
			{
				createdSFXs.Add(sfx2);
			}
		}
		
		for(int i= 0; i < createdSFXs.Count; ++i)
		{
			createdSFXs[i].Play();
			playingSfxList.Add(createdSFXs[i]);
		}
		
		return createdSFXs;
	}
	
	private void PlaySound_SFX_Obstacle(SoundType _soundType)
	{
		PlaySound_SFX_Obstacle(_soundType, null);
	}
	
	/// <summary>
	/// Like PlaySound, but the prefab comes from ObstacleSfxRepository, whose types the obstacle
	/// init events register; a type that yields no source is skipped.
	/// </summary>
	private void PlaySound_SFX_Obstacle(SoundType _soundType, Transform _pivot)
	{
		AudioSource sfx = PrefabUtil.CreateSfx(ObstacleSfxRepository.instance.GetSoundPrefab(_soundType));
		
		if(null != sfx)
		{
			sfx.Play();
			playingSfxList.Add(sfx);
			
			if(null != _pivot)
			{
				sfx.transform.parent = _pivot;
				sfx.transform.localPosition = Vector3.zero;
				sfx.transform.localScale = Vector3.one;
				sfx.transform.localRotation = Quaternion.identity;
			}
		}
	}
	
	private void PlaySound_SFX_Gimmick(SoundType _soundType)
	{
		AudioSource sfx = PrefabUtil.CreateSfx(GimmickSfxRepository.instance.GetSoundPrefab(_soundType));
		
		if(null != sfx)
		{
			sfx.Play();
			playingSfxList.Add(sfx);
		}
	}
	
	/// <summary>
	/// The combo count picks the prefab through the shared repository.
	/// </summary>
	private void PlaySound_SFX_Combo(int comboNum)
	{
		AudioSource sfx = PrefabUtil.CreateSfx(inGameSfxRepositoryBase.GetComboSfxPrefab(comboNum));

		sfx.Play();
		playingSfxList.Add(sfx);
	}
	
	/// <summary>
	/// Looks the type up in uiSfxList, which holds only the sets the InitSFX methods loaded for the
	/// current scene; a missing type is logged.
	/// </summary>
	private void PlaySound_SFX_UI(SoundType _soundType)
	{
		if(!uiSfxList.ContainsKey(_soundType))
		{
			Debug.LogError(string.Format("There is no sound( {0} )", _soundType));
			return;
		}
		
		AudioSource sfx = PrefabUtil.CreateSfx(uiSfxList[_soundType]);
		
		sfx.Play();
		playingSfxList.Add(sfx);
	}
	
	private void PlaySound_SFX_UI_InGame(SoundType _soundType)
	{
		AudioSource sfx = PrefabUtil.CreateSfx(inGameSfxRepositoryBase.GetSoundPrefab(_soundType));
		
		if(null == sfx)
		{
			Debug.LogError(string.Format("There is no sound( {0} )", _soundType));
		}
		
		sfx.Play();
		playingSfxList.Add(sfx);
	}
	
	private void PlayLoopingSound(SoundType _soundType)
	{
		// A type already looping is left alone, so repeated start events do not stack copies.
		if(loopingSounds.ContainsKey(_soundType))
		{
			return;
		}
		
		var soundsPlayed = PlaySound_SFX_Cubie(_soundType);
		
		// Nothing is recorded when neither repository produced a sound.
		if(0 == soundsPlayed.Count)
		{
			return;
		}

		List<float> originVolumeList = new List<float>();

		for(int i = 0; i < soundsPlayed.Count; ++i)
		{
			// Looping keeps isPlaying true, so Update does not reclaim these until
			// StopLoopingSound's fade removes them.
			soundsPlayed[i].loop = true;
			originVolumeList.Add(soundsPlayed[i].volume);
		}
		
		LoopingSound newLoopingSound = new LoopingSound(soundsPlayed, originVolumeList);

		loopingSounds.Add(_soundType, newLoopingSound);
	}
	
	private void StopLoopingSound(SoundType _soundType)
	{
		if(!loopingSounds.ContainsKey(_soundType))
		{
			return;
		}
		
		LoopingSound loopingSound = loopingSounds[_soundType];

		for(int i = 0; i < loopingSound.soundList.Count; ++i)
		{
			// Each source is reset to its recorded volume so the fade starts there, then fades out
			// over about two seconds and is removed; the entry leaves the table at once, so the
			// type can start again during the fade.
			loopingSound.soundList[i].volume = loopingSound.originVolumeList[i];
			FadeOut(loopingSound.soundList[i], loopingSound.originVolumeList[i], true);
		}

		loopingSounds.Remove(_soundType);
	}

	private void StopAllLoopingSound()
	{
		// Keys are copied first because StopLoopingSound removes entries, and changing a
		// Dictionary while enumerating it throws.
		List<SoundType> loopingSoundTypes = new List<SoundType>();

		foreach(var entry in loopingSounds)
		{
			loopingSoundTypes.Add(entry.Key);
		}

		for(int i = 0; i < loopingSoundTypes.Count; ++i)
		{
			StopLoopingSound(loopingSoundTypes[i]);
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// Fade In / Out
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void FadeIn(AudioSource sound, float targetVolume)
	{
		if(null == sound)
		{
			return;
		}
		
        // Any fade already running on this source is stopped first, whether it was fading in or
        // out.
        if (fadeInOutCoroutines.ContainsKey(sound))
        {
            StopCoroutine(fadeInOutCoroutines[sound]);
            fadeInOutCoroutines.Remove(sound);
        }

        Coroutine fadeInCoroutine = StartCoroutine(FadeIn_Coroutine(sound, targetVolume));
        if (fadeInCoroutine != null)
            fadeInOutCoroutines.Add(sound, fadeInCoroutine);
	}
	
	private IEnumerator FadeIn_Coroutine(AudioSource sound, float targetVolume)
	{
		// Starts from silence and adds 5% of the target every 0.1 seconds, about two seconds in
		// all: a target of 0.4 rises 0.02 per step and is clamped at 0.4. A target of zero ends at
		// once, and a destroyed source ends the loop.
		sound.volume = 0f;
		float _basis = targetVolume * 0.05f;
		
		while(true)
		{
			if(null == sound)
			{
				yield break;
			}
			
			if(targetVolume <= sound.volume)
			{
				sound.volume = targetVolume;
				break;
			}
			sound.volume += _basis;
			
			yield return new WaitForSeconds(0.1f);
		}

        if (fadeInOutCoroutines.ContainsKey(sound))
        {
            fadeInOutCoroutines.Remove(sound);
        }
	}
	
	
	private void FadeOut(AudioSource sound, float startVolume, bool destroy)
	{
		if(null == sound)
		{
			return;
		}
		
        if (fadeInOutCoroutines.ContainsKey(sound))
        {
            StopCoroutine(fadeInOutCoroutines[sound]);
            fadeInOutCoroutines.Remove(sound);
        }

        Coroutine fadeOutCoroutine = StartCoroutine(FadeOut_Coroutine(sound, startVolume, destroy));
        if (fadeOutCoroutine != null)
            fadeInOutCoroutines.Add(sound, fadeOutCoroutine);
	}
	
	private IEnumerator FadeOut_Coroutine(AudioSource sound, float startVolume, bool destroy)
	{
		// Jumps to startVolume, then subtracts 5% of it every 0.1 seconds until zero, about two
		// seconds: from 0.4 it falls 0.02 per step. With destroy set, the volume held on entry is
		// written back and the source is then removed through RemoveSound.
		float _originVolume = sound.volume;
		
		sound.volume = startVolume;
		float _basis = startVolume * 0.05f;
		
		while(true)
		{
			if(null == sound)
			{
				yield break;
			}
			
			if(sound.volume <= 0f)
			{
				sound.volume = 0f;
				break;
			}
			sound.volume -= _basis;
			
			yield return new WaitForSeconds(0.1f);
		}

        if (fadeInOutCoroutines.ContainsKey(sound))
        {
            fadeInOutCoroutines.Remove(sound);
        }
		
		if(destroy)
		{
			sound.volume = _originVolume;
			RemoveSound(sound);
		}
	}
	
	private IEnumerator CrossFadeBgm(AudioSource fadeIn, AudioSource fadeOut, float fadeInTargetVolume, bool fadeOutDestroy)
	{
		// The incoming source starts playing silent right away.
		if(null != fadeIn)
		{		
			fadeIn.volume = 0f;
			fadeIn.Play();
		}
		
		// The outgoing source fades from its own BGM or ambient volume.
		FadeOut(fadeOut, (fadeOut == this.oldAs) ? GetAmbientSoundVolume() : GetBgmVolume(), fadeOutDestroy);
		
		if(null != fadeOut)
		{
			// The fade-in waits until the outgoing volume drops below 0.5, so the two overlap.
			// From 0.8 with a step of 0.04 that takes eight steps, roughly 0.7 seconds; an
			// outgoing source already under 0.5 lets the fade-in begin at once.
			while(true)
			{
				if(fadeOut.volume < 0.5f)
				{
					break;
				}
				
				yield return new WaitForSeconds(0.1f);
			}
		}
		
		if(fadeIn != this.curBgmSound && fadeIn != this.curAs)
		{
			yield break;
		}
		
		FadeIn(fadeIn, fadeInTargetVolume);
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// Utils
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private string GetBgmName(TYPE_SCENE _sceneType)
	{
		string bgmName = string.Empty;
		
		// Game scenes use the track named by the scene's StageSetting, falling back to
		// GetDefaultBgmName; other scenes use BGM_ plus the enum name.
		if(IsGameScene(_sceneType))
		{
			StageSetting ss = FindObjectOfType<StageSetting>();
			
			if(null != ss)
			{
				bgmName = ss.bgmName;
			}
			else
			{
				bgmName = GetDefaultBgmName();
			}
		}
		else
		{
			bgmName = string.Format("BGM_{0}", _sceneType.ToString());
		}
		
		return bgmName;
	}
	
	private bool IsGameScene(TYPE_SCENE _sceneType)
	{
		// Adventure, Race and Crazy are the game scenes; IsInGame checks the same set.
		return (TYPE_SCENE.GameAdventure == _sceneType || TYPE_SCENE.GameRace == _sceneType || TYPE_SCENE.GameCrazy == _sceneType);
	}
	
	private SoundType GetSoundTypeFromAniSoundType(ANI_SOUND_TYPE _aniSoundType)
	{
		// Maps by member name through Enum.Parse, so every ANI_SOUND_TYPE name must also exist in
		// SoundType, or Parse throws ArgumentException.
		return (SoundType)System.Enum.Parse(typeof(SoundType), _aniSoundType.ToString());
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// Scene Events
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void OnChangeScene(ESceneEvent _e)
	{
		// None, Intro and Tutorial leave sounds and the UI table untouched.
		if(TYPE_SCENE.None == _e.sceneType ||
		   TYPE_SCENE.Intro == _e.sceneType ||
		   TYPE_SCENE.Tutorial == _e.sceneType)
		{
			return;
		}
		
		// 인게임 넘어가면
		// - BGM 이전 인스턴스는 파괴, 2초 페이드 아웃하며 인게임 음악 나옴.
		
		// 인게임이 아니면
		// - 이전이 인게임이면 여기서 이전 사운드 1초 동안 페이드 아웃(인게임의 마지막 1초동안 끊기면 이상하다 하여)
		
		
		
		
		RemoveBgmsExceptPlayingBgm();		// 별도 컬렉션 없이 오직 Ambient Sound와 BGM 상태만 들고 책임진다.
		
		// The playlist was just cleared, so the playing track and ambient survive only through
		// these fields until their fade destroys them.
		oldBgmSound = curBgmSound;
		oldAs = curAs;
		
		if(IsInGame(_e.sceneType))
		{
			// Entering a game scene fades out and destroys the old music, and the old ambient with
			// it when there was old music; the new ones are built at stage load and started at
			// GAME_START.
			if(null != oldBgmSound)
			{
				FadeOut(oldBgmSound, GetBgmVolume(), true);
				FadeOut(oldAs, GetAmbientSoundVolume(), true);
			}
			
			if(TG.IsInGameTutorial())
			{
				InitSFX_Tutorial();
			}
		}
		
		else
		{
			// Any other scene builds its ambient and playlist now and cross-fades both from the
			// old ones; an empty playlist passes null, which only fades the old track out.
			PlaySound_Ambient(CreateAmbientSound());
			
			this.curSceneBgmList = CreateBgmList();
			AudioSource firstBgm = null;
			if(0 < curSceneBgmList.Count)
			{
				firstBgm = curSceneBgmList[0];
			}
			
			PlaySound_BGM(firstBgm);
		}

		// Scene Specific
		
		if(TYPE_SCENE.Lobby == _e.sceneType)
		{
			// Lobby and common UI sounds load after the music; both use Dictionary.Add, so Init
			// must clear uiSfxList before the next scene change.
			InitSFX_Lobby();
		}
		
		// Common
		
		InitSFX_Common_UI();
	}
	
	/// <summary>
	/// Destroys every playlist entry, the playing one included, with no fade, and forgets the
	/// current and in-game tracks.
	/// </summary>
	private void RemoveBgms()
	{
		RemoveBgms(false);
		
		this.curBgmSound = null;
		this.inGameBgm = null;
	}
	
	private void RemoveBgmsExceptPlayingBgm()
	{
		RemoveBgms(true);
	}
	
	/// <summary>
	/// With _exceptPlayingBgm the current track is spared so a caller can still fade it; the list
	/// is emptied either way.
	/// </summary>
	private void RemoveBgms(bool _exceptPlayingBgm)
	{
		// 1. BGM 파괴
		if(null != this.curSceneBgmList)
		{
			for(int i = 0; i < curSceneBgmList.Count; ++i)
			{
				if(_exceptPlayingBgm && curSceneBgmList[i] == curBgmSound)
				{
					continue;
				}
				
				RemoveSound(curSceneBgmList[i]);
			}
			
			this.curSceneBgmList.Clear();
		}
	}
	
	private bool IsInGame(TYPE_SCENE _sceneType)
	{
		return (TYPE_SCENE.GameAdventure == _sceneType || TYPE_SCENE.GameRace == _sceneType || TYPE_SCENE.GameCrazy == _sceneType);
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// In-Game Events
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void OnCompleteInGameStageLoad(EGameEvent _e)
	{
		// Built here but not played; GAME_START starts both. The track is chosen from the
		// sceneType passed to Init.
		this.inGameAs = CreateAmbientSound();
		this.inGameBgm = CreateGameBGM(GetBgmName(sceneType));
	}
	
	private void OnCubieInit(EGameEvent _e)
	{
		// Every Cubie sound after this reads the car and these two repositories.
		this.carCtrl = _e.carActor;
		this.inGameSfxRepositoryBase = InGameSfxRepositoryBase.Create();
		this.cubieSfxRepository = carCtrl.sfxRepository;
	}
	
	private void OnGameStart(EGameEvent _e)
	{
		// Ambient cross-fades from whatever loop is current; the music starts directly.
		PlaySound_Ambient(this.inGameAs);
		PlaySound_GameBGM(this.inGameBgm);
	}

	private void OnChangeStage(EGameEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.ScenePortal);
	}
	
	private void OnJump(EJumpEvent _e)
	{
		if(_e.isMulti)
		{
			PlaySound_SFX_Cubie(SoundType.DoubleJump);
		}
		else
		{
			PlaySound_SFX_Cubie(SoundType.Jump);
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// UI Events
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void OnChangeBgmVolume(EUIEvent _e)
	{
		// Only the current track is rescaled; other playlist entries take the new setting when
		// they start.
		this.baseVolumeBgm = UserStorage.Setting.bgmVolume;
		
		if(null != curBgmSound)
		{
			curBgmSound.volume = GetBgmVolume();
		}
	}
	
	private void OnChangeSfxVolume(EUIEvent _e)
	{
		// The SFX setting also drives ambient volume, so the loop is rescaled along with the
		// listener.
		this.baseVolumeSfx = UserStorage.Setting.sfxVolume;
		AudioListener.volume = this.baseVolumeSfx;
		
		if(null != curAs)
		{
			this.curAs.volume = GetAmbientSoundVolume();
		}
	}
	
	private void OnClickExitInGame(EUIEvent _e)
	{
		RemoveAllSfx();
		loopingSounds.Clear();
		oldItemUsingSound = SoundType.None;
	}
	
	private void OnTeleportStart(EActionEvent _e)
	{
		// 텔레포트 순간이동 사운드 중 Loop 설정된 것이 있음. 직접 수정하기보다 페이드 처리하기 위해 관리.
		
		this.teleportSoundList = PlaySound_SFX_Cubie(SoundType.Teleport);
		
		for(int i = 0; i < teleportSoundList.Count; ++i)
		{
			// Volumes are appended in the same order as the sources, and TELEPORT_END relies on
			// that match.
			this.teleportSoundSourceVolumeList.Add(teleportSoundList[i].volume);
		}
	}
	
	private void OnTeleportEnd(EActionEvent _e)
	{
		// Needs a prior TELEPORT_START. Each source is reset to its recorded volume and faded out
		// over about two seconds, then removed.
		for(int i = 0; i < teleportSoundList.Count; ++i)
		{
			float volume = teleportSoundSourceVolumeList[i];
			
			teleportSoundList[i].volume = volume;
			FadeOut(teleportSoundList[i], volume, true);
		}
		
		teleportSoundSourceVolumeList.Clear();
	}

	private void OnPauseStart(EActionEvent _e)
	{
		// A second PAUSE_START while paused adds only the one-shot, since the Pause loop is
		// already in the table.
		PlaySound_SFX_Cubie(SoundType.SignPause);
		PlayLoopingSound(SoundType.Pause);
	}

	private void OnPauseEnd(EActionEvent _e)
	{
		StopLoopingSound(SoundType.Pause);
	}
	
	private void OnNitro(EFeverEvent _e)
	{
		// Any other type value plays nothing.
		switch(_e.type)
		{
			case CubieEventType.FEVER_START:	// Start
				PlaySound_SFX_Cubie(SoundType.FeverStart);
				PlayItemUsingSound(SoundType.UsingFever);
				break;
				
			case CubieEventType.FEVER_END:	// End
				StopItemUsingSound();
				break;
		}
	}
	
	private void OnDamage(EGameEvent _e)
	{
		// wrongRoad and hitWall share the crash sound; other game-over types play nothing.
		switch(_e.gameoverType)
		{
			case TYPE_GAMEOVER.falling:			PlaySound_SFX_Cubie(SoundType.StageFailFall); break;
			case TYPE_GAMEOVER.emptyEnergy:		PlaySound_SFX_Cubie(SoundType.StageFailOilEmpty); break;
			case TYPE_GAMEOVER.wrongRoad:
			case TYPE_GAMEOVER.hitWall:			PlaySound_SFX_Cubie(SoundType.StageFailCrash); break;
		}
	}
	
	private void OnCheckPoint(EActionEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.CheckPoint);
	}

	private void OnCheckPointLeftOn(EActionEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.CheckPointLeftOn);
	}
	
	private void OnCheckPointRightOn(EActionEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.CheckPointRightOn);
	}
	
	private void OnTurn(EActionEvent _e)
	{
		// Results 1, 2 and 3 pick the bad, normal and best sign; any other result is silent.
		switch(_e.result)
		{
			case 1: PlaySound_SFX_Cubie(SoundType.SignBad); break;
			case 2: PlaySound_SFX_Cubie(SoundType.SignNormal); break;
			case 3: PlaySound_SFX_Cubie(SoundType.SignBest); break;
		}
	}
	
	private void OnTurnNotFirst(EActionEvent _e)
	{
		switch(_e.result)
		{
			case 1: PlaySound_SFX_Cubie(SoundType.SignBadNotFirst); break;
			case 2: PlaySound_SFX_Cubie(SoundType.SignNormalNotFirst); break;
			case 3: PlaySound_SFX_Cubie(SoundType.SignBestNotFirst); break;
		}
	}
	public void OnCombo(EActionEvent _e)
	{
		PlaySound_SFX_Combo( _e.combo );
	}
	
	private void OnGetCoin(EHitItemEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.GettingCoin);
	}
	
	private void OnGetBigCoin(EHitItemEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.GettingBigCoin);
	}
	
	private void OnGetScore(EHitItemEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.GettingScoreItem);
	}
	
	private void OnGetBigScore(EHitItemEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.GettingBigScoreItem);
	}
	
	private void OnGetBattery(EHitItemEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.GettingHeart);
	}
	
	private void OnGetItem(EHitItemEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.GettingFieldItem);
		
		// Every field item plays the generic pickup sound, and the four power-ups add their own on
		// top.
		switch(_e.itemType)
		{
			case TYPE_ITEM.magnet:		PlaySound_SFX_Cubie(SoundType.GettingMagnet); break;
			case TYPE_ITEM.score2x:		PlaySound_SFX_Cubie(SoundType.GettingScore2X); break;
			case TYPE_ITEM.giant:		PlaySound_SFX_Cubie(SoundType.GettingGiant); break;
			case TYPE_ITEM.shield:		PlaySound_SFX_Cubie(SoundType.GettingShield); break;
		}
	}
	
	private void OnEnergyEmpty(EGameEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.OutOfGas);
	}

	private void OnEvent_IgnoreObstacle(EHitObstacleEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.IgnoreObstacle);
	}
	
	private void OnEvent_ExplosionObstacle(EHitObstacleEvent _e)
	{
	}
	
	private void OnEvent_HitObstacle(EHitObstacleEvent _e)
	{
		// Only hits with a nonzero gfx value make a sound.
		if(0 != _e.gfx)
		{
			PlaySound_SFX_Cubie(SoundType.ObstacleHit);
		}
	}
	
	private void OnEvent_CrashObstacle(EHitObstacleEvent _e)
	{
		// A crash makes a sound only during fever.
		if(_e.fever)
		{
			PlaySound_SFX_Cubie(SoundType.FeverHit);
		}
	}
	
	private void OnEvent_PressObstacle(EHitObstacleEvent _e)
	{
		// The event carries its own sound type, looked up in ObstacleSfxRepository.
		PlaySound_SFX_Obstacle(_e.soundType);
	}
	
	private void OnBatteryReviveShow(EGameEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.CheckPointApper);
	}
	
	private void OnPlayAniSound(EGameEvent _e)
	{
		SoundType soundType = GetSoundTypeFromAniSoundType(_e.aniSoundType);
		PlaySound_SFX_Cubie(soundType);
	}
	
	private void OnPlayAniSoundObstacle(EGameEvent _e)
	{
		// The sound is attached to the event's transform, so it follows that object.
		PlaySound_SFX_Obstacle(_e.soundType, _e.trans);
	}
	
	private void OnPlayFootStepSound(EGameEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.FootStep);
	}
	
	private void OnPlayFootStepLeftSound(EGameEvent _e)
	{
		// Giant mode swaps in the giant step sound; needs carCtrl from CAR_INIT.
		if(carCtrl.ctlParam.isGiantMode)
		{
			PlaySound_SFX_Cubie(SoundType.FootStep_L_Giant);
		}
		else
		{
			PlaySound_SFX_Cubie(SoundType.FootStep_L);
		}
	}
	
	private void OnPlayFootStepRightSound(EGameEvent _e)
	{
		if(carCtrl.ctlParam.isGiantMode)
		{
			PlaySound_SFX_Cubie(SoundType.FootStep_R_Giant);
		}
		else
		{
			PlaySound_SFX_Cubie(SoundType.FootStep_R);
		}
	}
	
	private void OnFireSignResult(EGameEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.SignResult);
	}
	
	private void OnFireSignResultFanfare(EGameEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.SignResultFanfare);
	}
	
	private void OnStartFlyingByObstacle(EGameEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.StartFlyingByObstacle);
	}
	
	private void OnInitObstacle(EGameEvent _e)
	{
		// Registers the stage's obstacle sound types so later obstacle events find their prefabs.
		List<SoundType> soundTypeList = _e.soundTypeList;
		ObstacleSfxRepository.instance.AddSfx(soundTypeList);
	}
	
	private void OnInitGimmick(EGameEvent _e)
	{
		List<SoundType> soundTypeList = _e.soundTypeList;
		GimmickSfxRepository.instance.AddSfx(soundTypeList);
	}
	
	private void OnInGameClear(EGameEvent _e)
	{
		// Clear and fail both fade out every looping sound, item and pause loops included.
		StopAllLoopingSound();
	}
	
	private void OnInGameFail(EGameEvent _e)
	{
		StopAllLoopingSound();
	}
	
	private void OnEndChangingObstacleIntoItem(EGameEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.ObstacleToItem);
	}
	
	private void OnPlaySfx_UI(EUIEvent _e)
	{
		PlaySound_SFX_UI(_e.soundType);
	}
	
	private void OnStartOpeningPopup(EUIEvent _e)
	{
		// Popups listed in CanPlayingSfxPopupOpenClose get neither an open nor a close sound.
		if(!CanPlayingSfxPopupOpenClose(_e.popupType))
		{
			return;
		}
		
		PlaySound_SFX_UI(GetPopupOpenSfx(_e.popupType));
	}
	
	private void OnStartClosingPopup(EUIEvent _e)
	{
		if(!CanPlayingSfxPopupOpenClose(_e.popupType))
		{
			return;
		}
		
		PlaySound_SFX_UI(SoundType.PopupClose);
	}
	
	private void OnItemInfoOpen(EUIEvent _e)
	{
		PlaySound_SFX_UI(SoundType.ItemInfoOpen);
	}

	private void OnItemInfoClose(EUIEvent _e)
	{
		PlaySound_SFX_UI(SoundType.ItemInfoClose);
	}

	private void OnClickObjectButton(EUIEvent _e)
	{
		PlaySound_SFX_UI(SoundType.ObjectButton);
	}
	
	private void OnClickLobbyAdvStage(EUIEvent _e)
	{
		PlaySound_SFX_UI(SoundType.LobbyAdvStageSelection);
	}
	
	private void OnHitSpinArrow(EUIEvent _e)
	{
		PlaySound_SFX_UI(SoundType.HitSpinArrow);
	}
	
	private void OnClickAndroidBackButton(EUIEvent _e)
	{
		PlaySound_SFX_UI(SoundType.AndroidBackButton);
	}

	private void OnChangeChapterFocus(EUIEvent _e)
	{
		PlaySound_SFX_UI(SoundType.ChangeChapterFocus);
	}
	
	private void OnClickTutorial(EUIEvent _e)
	{
		PlaySound_SFX_UI(SoundType.TutorialClick);
	}

	private void OnEnergyOneRemain(EBatteryEvent _e)
	{
		PlaySound_SFX_Cubie(SoundType.EnergyOneRemain);
	}

	private void PlayItemUsingSound(SoundType _soundType)
	{
		// Only one item-using loop plays at a time, fever included, so the previous one stops
		// first. Any end event stops whatever is current: shield start, magnet start, then shield
		// end leaves no loop playing.
		StopItemUsingSound();

		PlayLoopingSound(_soundType);

		oldItemUsingSound = _soundType;
	}
	
	private void StopItemUsingSound()
	{
		// None means no item-using loop is playing.
		if (oldItemUsingSound != SoundType.None)
		{
			StopLoopingSound(oldItemUsingSound);
			oldItemUsingSound = SoundType.None;
		}
	}

	private void OnStartShield(EParamEvent _e)
	{
		PlayItemUsingSound(SoundType.UsingShield);
	}
	
	private void OnEndShield(EParamEvent _e)
	{
		StopItemUsingSound();
	}
	
	private void OnStartGiant(EParamEvent _e)
	{
		PlayItemUsingSound(SoundType.UsingGiant);
	}
	
	private void OnEndGiant(EParamEvent _e)
	{
		StopItemUsingSound();
	}
	
	private void OnStartScore2x(EParamEvent _e)
	{
		PlayItemUsingSound(SoundType.UsingScore2x);
	}
	
	private void OnEndScore2x(EParamEvent _e)
	{
		StopItemUsingSound();
	}
	
	private void OnStartMagnet(EParamEvent _e)
	{
		PlayItemUsingSound(SoundType.UsingMagnet);
	}
	
	private void OnEndMagnet(EParamEvent _e)
	{
		StopItemUsingSound();
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// sound type utils
	//
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	private SoundType GetPopupOpenSfx(TYPE_POPUP _popupType)
	{
		// Reward-style popups share PopupReward and any unlisted type gets PopupOpen; every result
		// is in the common UI set, so it exists in each scene that loaded that set.
		SoundType openSfxType;

		switch(_popupType)
		{
			case TYPE_POPUP.gameRetry:
				openSfxType = SoundType.GetCubistal;
				break;

			case TYPE_POPUP.purchaseError:
			case TYPE_POPUP.adError:
				openSfxType = SoundType.Move;
				break;

			case TYPE_POPUP.normalConfirm:
				openSfxType = SoundType.PopupDrop;
				break;

			case TYPE_POPUP.adRewardConfirm:
			case TYPE_POPUP.eventsRewardConfirm:
			case TYPE_POPUP.achievementReward:
			case TYPE_POPUP.messageReward:
			case TYPE_POPUP.advClearReward:
			case TYPE_POPUP.advChapterClearReward:
			case TYPE_POPUP.spinRewardConfirm:
			case TYPE_POPUP.keyPurchaseConfirm:
			case TYPE_POPUP.gatchaOverlapResult:
			case TYPE_POPUP.randomBoxPurchaseResult:
			case TYPE_POPUP.crazyRewardView:
			case TYPE_POPUP.clearRewardRace5:
				openSfxType = SoundType.PopupReward;
				break;

			default:
				openSfxType = SoundType.PopupOpen;
				break;
		}

		return openSfxType;
	}

	/// <summary>
	/// Returns false for the listed popups, silencing both their open and close sounds; every other
	/// type plays.
	/// </summary>
	private bool CanPlayingSfxPopupOpenClose(TYPE_POPUP _popupType)
	{
		bool canPlaying = true;

		switch(_popupType)
		{
			case TYPE_POPUP.gatcha:
			case TYPE_POPUP.carCardpackResult:
			case TYPE_POPUP.petCardpackResult:
			case TYPE_POPUP.coinShop:
			case TYPE_POPUP.cubeShop:
			case TYPE_POPUP.eventShop:
			case TYPE_POPUP.packagePurchaseResult:
			
			case TYPE_POPUP.stageWorld:
			case TYPE_POPUP.crazyWorld:
			case TYPE_POPUP.newLeagueOpen:

			case TYPE_POPUP.gameLoadingTutorial:
			case TYPE_POPUP.gameUiTutorial:

			case TYPE_POPUP.gameLoadingStage:
			case TYPE_POPUP.gameLoadingStage10:
			case TYPE_POPUP.gameUiStage:
			case TYPE_POPUP.gameUiStage10:
			case TYPE_POPUP.gameClearStage:
			case TYPE_POPUP.gameFailStage:

			case TYPE_POPUP.gameLoadingCrazy:
			case TYPE_POPUP.gameUiCrazy:
			case TYPE_POPUP.gameFailCrazy:
			case TYPE_POPUP.crazyOpen:

			case TYPE_POPUP.gameLoadingRace5:
			case TYPE_POPUP.gameLoadingRace2:
			case TYPE_POPUP.gameUiRace:
			case TYPE_POPUP.gameClearRace5:
			case TYPE_POPUP.gameFailRace5:
			case TYPE_POPUP.gameClearRace2:
			case TYPE_POPUP.gameFailRace2:
			case TYPE_POPUP.gameLoadingRaceReplay:
			case TYPE_POPUP.gameUiRaceReplay:

			case TYPE_POPUP.gameClearShow:
			case TYPE_POPUP.gameShare:

			// 자동 팝업 or NT 전용
			case TYPE_POPUP.agreement:
			case TYPE_POPUP.login:
			case TYPE_POPUP.unregistDone:
			case TYPE_POPUP.loginBan:
			case TYPE_POPUP.loginBanCancelDone:
			case TYPE_POPUP.loginUnregistCancelDone:
			case TYPE_POPUP.loginSanctionP:
			case TYPE_POPUP.loginSanctionE:
			case TYPE_POPUP.loginSleep:
			case TYPE_POPUP.loginSleepCancelDone:
			case TYPE_POPUP.buyComplete:
			case TYPE_POPUP.buyCompleteEventShop:
			case TYPE_POPUP.webview:
			case TYPE_POPUP.update:

			case TYPE_POPUP.rewardSpin:

			case TYPE_POPUP.credit:
				canPlaying = false;
				break;
		}

		return canPlaying;
	}
	
}
