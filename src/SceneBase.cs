/*
 * A base for scenes that handles pause and resume, the start-up chain, speed-hack reports and a
 * one-shot notice carried across scene changes. A scene calls CheckDB, which connects the database
 * if needed. OnLoadDB then reloads this scene's bundles, and InitScene initialises the shared
 * managers and dispatches the scene-change event. Subclasses override the virtual hooks to add
 * their own pause, resume and service-status work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneBase : MonoBehaviour
{
	/// <summary>
	/// Lets OnApplicationPause tell a resume that follows a pause from an unpause call with no
	/// pause before it.
	/// </summary>
	protected bool applicationPaused;

	/// <summary>
	/// The realtime of the last pause; -1 means no pause has happened yet.
	/// </summary>
	protected float pausedTime = -1f;

	protected TYPE_SCENE sceneType = TYPE_SCENE.None;

	/// <summary>
	/// Static, so a message set before a scene change is still there when the next scene calls
	/// OnInitEnd.
	/// </summary>
	private static string notice = string.Empty;

	private void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.Dispose();
			G.ED = null;
		}
	}

	private void OnApplicationPause(bool _paused)
	{
		if (_paused)
		{
			this.applicationPaused = true;
			this.pausedTime = Time.realtimeSinceStartup;
		}
		// An unpause with no prior pause while G.isFirstLoaded is set is ignored once and clears
		// the flag.
		if (!this.applicationPaused && !_paused && G.isFirstLoaded)
		{
			G.isFirstLoaded = false;
			return;
		}
		if (!_paused)
		{
			this.applicationPaused = false;
		}
		this.OnProc_ApplicationPause(_paused);
	}

	protected void OnProc_ApplicationPause(bool _paused)
	{
		if (_paused)
		{
			SingletonMB<HeartBeatManager>.instance.Stop();
			this.ProcApplicationPause();
		}
		else
		{
			SingletonMB<HeartBeatManager>.instance.Reset();
			this.ProcApplicationResume();
		}
	}

	protected virtual void ProcApplicationPause()
	{
		if (!UDWManager.isLockedCSS)
		{
			UDWManager.Reset();
		}
	}

	protected virtual void ProcApplicationResume()
	{
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		// Example: a game paused at 100 s and resumed at 750 s exceeds the 600-second limit, so it
		// returns to the title. A pausedTime of -1, or one later than now, skips this check.
		if (this.pausedTime >= 0f && this.pausedTime <= realtimeSinceStartup)
		{
			if (this.pausedTime + 600f < realtimeSinceStartup)
			{
				this.GotoTitleByResume();
				return;
			}
		}
		if (!UDWManager.isLockedCSS)
		{
			this.ProcCheckServiceStatus();
		}
	}

	protected virtual void ProcCheckServiceStatus()
	{
		// While a retry confirmation is open, the status check is skipped and the completion hook
		// runs directly.
		if (!PopupControl.HasRetryConfirmPopup())
		{
			PopupControl.CloseErrorPopups();
			UDWManager.CheckServiceStatus(new Action(this.ProcCheckServiceStatus_Complete), true);
		}
		else
		{
			this.ProcCheckServiceStatus_Complete();
		}
	}

	protected virtual void ProcCheckServiceStatus_Complete()
	{
	}

	protected void CheckDB(Action _callback = null)
	{
		if (SingletonMB<SQLiteManager>.instance.connected)
		{
			if (_callback == null)
			{
				this.OnLoadDB();
			}
			else
			{
				_callback();
			}
		}
		else
		{
			// When not connected, the continuation is stored on SQLiteManager before Connect
			// starts.
			SingletonMB<SQLiteManager>.instance.onLoadDB = ((_callback != null) ? _callback : new Action(this.OnLoadDB));
			SingletonMB<SQLiteManager>.instance.Connect("unit5");
		}
	}

	protected void OnLoadDB()
	{
		SingletonMB<SQLiteManager>.instance.onLoadDB = null;
		this.CheckAssetBundle(null);
	}

	protected virtual void CheckAssetBundle(Action _callback = null)
	{
		List<string> bundles = AssetBundleSettings.instance.GetBundles(this.sceneType);
		// This scene's bundles are unloaded and then loaded again; the continuation runs whether
		// or not loading succeeded.
		SingletonMB<AssetBundleManager>.instance.UnloadBundles(bundles, true);
		SingletonMB<AssetBundleManager>.instance.LoadBundles(bundles, delegate(bool _success)
		{
			if (_callback == null)
			{
				this.InitScene();
			}
			else
			{
				_callback();
			}
		});
	}

	protected virtual void InitScene()
	{
		SpeedHackDetector.StartDetection(new Action<TYPE_SPEED_HACK>(this.OnSpeedHackDetected));
		ObjectPool.AllClear();
		// G.ED is made by G.Init in the scene's Awake, else here; it must exist before the
		// scene-change event is dispatched below.
		if (G.ED == null) G.ED = new EventDispatcher();
		SingletonMB<SoundManager>.instance.Init(this.sceneType);
		SingletonMB<MaterialColorManager>.instance.Init();
		SingletonMB<ResolutionControl>.instance.Init();
		SingletonMB<CTSDeltaTimer>.instance.Init();
		SingletonMB<LocalNotificationControl>.instance.Init();
		base.gameObject.AddComponent<BackButtonControl>().Init(this.sceneType);
		G.ED.DispatchEvent<ESceneEvent>(EventCreator.ChangeSceneEvent(this.sceneType));
	}

	protected virtual void OnSpeedHackDetected(TYPE_SPEED_HACK _type)
	{
		// Only time-type detections are reported; other types return without restarting detection.
		if (_type != TYPE_SPEED_HACK.time)
		{
			return;
		}
		DRequestParam dRequestParam = new DRequestParam();
		dRequestParam.Add("type", (int)_type);
		RequestUtil.Api("ABUSING_LOG", dRequestParam.ToForm(), new Action<Dictionary<string, object>>(this.OnSpeedHackDetected_Complete), new Action<TYPE_ERROR_MSG>(this.OnSpeedHackDetected_Error));
	}

	protected virtual void OnSpeedHackDetected_Error(TYPE_ERROR_MSG _type)
	{
		// Detection restarts after the report whether it failed or succeeded.
		SpeedHackDetector.StartDetection(new Action<TYPE_SPEED_HACK>(this.OnSpeedHackDetected));
	}

	protected virtual void OnSpeedHackDetected_Complete(Dictionary<string, object> _json)
	{
		SpeedHackDetector.StartDetection(new Action<TYPE_SPEED_HACK>(this.OnSpeedHackDetected));
	}

	protected void GarbageCollect(bool _force = false)
	{
		// If called every frame, this collects once every 60 frames unless forced.
		if (Time.frameCount % 60 == 0 || _force)
		{
			System.GC.Collect();
		}
	}

	protected void GotoTitleByResume()
	{
		SceneBase.notice = "@AD_0316";
		this.GotoScene(delegate
		{
			SceneChanger.ChangeToTitle();
		});
	}

	protected void OnInitEnd()
	{
		this.OpenNotice();
	}

	private void OpenNotice()
	{
		if (string.Empty != SceneBase.notice)
		{
			PopupControl.ShowGameNotification(Localization2.Get(SceneBase.notice), 2f);
			SceneBase.notice = string.Empty;
		}
	}

	private void GotoScene(Action _go)
	{
		PopupControl.CloseLoadingPopup();
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.black);
		base.StartCoroutine(this.DoAfterDelay(0.1f, delegate
		{
			_go();
		}));
	}

	private IEnumerator DoAfterDelay(float _delay, Action _do)
	{
		yield return new WaitForSeconds(_delay);
		_do();
		yield break;
	}
}
