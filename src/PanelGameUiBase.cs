/*
 * Keeps the race HUD in step with the game mode given to Init, which must come before UpdateStatus
 * or any pause call since both read it. UpdateStatus pulls the lap, time, energy, score and coins
 * from the mode's managers each time it is called. Pausing sets Game.isPaused, announces
 * GAME_PAUSE and opens the popup that fits the mode, with OnClosePausePanel as its close callback.
 * That callback clears the pause flags and, while the actor lives, dispatches the ready event.
 * Item alerts hide themselves after a timer coroutine.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the in-race HUD panels: lap and time, energy gauge, score and coins, the action and
/// skill buttons, item and low-energy alerts, score and combo messages, and the pause popup of the
/// game mode (closing it resumes the race with the counter).
/// </summary>
public abstract class PanelGameUiBase : BasePanel
{
	[SerializeField]
	protected WidLapTime lapTime;
	[SerializeField]
	protected WidEnergyGauge energyGauge;
	public BtnJump btnJump;
	public BtnSkill btnSkill;
	[SerializeField]
	UILabel lblScore;
	[SerializeField]
	UILabel lblCoin;
	[SerializeField]
	UILabel lblMessage;
	[SerializeField]
	GameObject energyEmptyAlert;
	[SerializeField]
	GameObject itemAlert;
	[SerializeField]
	UILabel lblItem;

	protected GameModeBase ctlGame;
	[System.NonSerialized]
	public bool isOpenedPausePanel;
	BasePanel pausePanel;

	public virtual void Init(GameModeBase _ctlGame)
	{
		ctlGame = _ctlGame;
		btnJump.Init(_ctlGame);
		energyEmptyAlert.SetActive(false);
		itemAlert.SetActive(false);
		lblMessage.text = string.Empty;
	}

	public virtual void UpdateStatus()
	{
		LapManager lap = ctlGame.mgrLap;
		lapTime.UpdateLapCount(lap.currentLap);
		lapTime.UpdateTime(lap.time);
		if (ctlGame.ctlCar != null)
			energyGauge.UpdateEnergy(ctlGame.ctlCarParam.energy.remains / 18f);
		// Without a score manager the labels keep their last text.
		if (ctlGame.mgrScore != null)
		{
			lblScore.text = ctlGame.mgrScore.score.ToString();
			lblCoin.text = ctlGame.mgrScore.coin.ToString();
		}
	}

	#region Pause
	public void OnClickPause()
	{
		// Clicks are ignored while the popup is open or the actor is dead.
		if (!isOpenedPausePanel && !ctlGame.isActorDead)
			OpenPausePanel();
	}

	public void OpenPausePanel()
	{
		// This guard keeps a second call from opening another popup or dispatching GAME_PAUSE
		// again.
		if (isOpenedPausePanel)
			return;
		isOpenedPausePanel = true;
		Game.isPaused = true;
		G.ED.DispatchEvent(new EGameEvent { type = CubieEventType.GAME_PAUSE });

		// The stage pause popup is the default; crazy mode gets its own, and race and race replay
		// share one.
		TYPE_POPUP type = TYPE_POPUP.gamePauseStage;
		if (ctlGame.mode == TYPE_GAME_MODE.crazy) type = TYPE_POPUP.gamePauseCrazy;
		else if (ctlGame.mode == TYPE_GAME_MODE.race || ctlGame.mode == TYPE_GAME_MODE.raceReplay) type = TYPE_POPUP.gamePauseRace;
		pausePanel = PopupControl.OpenPopup(type, GameObject.Find("_GamePlayUI"), gameObject);
		// Only the race popup is told whether this is a replay.
		if (pausePanel is PanelGamePauseRace)
			(pausePanel as PanelGamePauseRace).Init(ctlGame.mode == TYPE_GAME_MODE.raceReplay);
		// The callback is set after opening, so closing the popup by any path comes back here.
		pausePanel.OnClosePanel = OnClosePausePanel;
	}

	public void ClosePausePanel()
	{
		// Does nothing when no popup is open.
		if (pausePanel != null)
			pausePanel.Close();
	}

	// The race goes on after the resume counter.
	void OnClosePausePanel()
	{
		isOpenedPausePanel = false;
		pausePanel = null;
		Game.becamePaused = false;
		// The ready event is sent only while the actor is alive.
		if (!ctlGame.isActorDead)
			G.ED.DispatchEvent(EventCreator.GameReadyEvent(false));
	}
	#endregion

	#region Alerts and messages
	public void ToggleCarControls(bool _on)
	{
		NGUITools.SetActive(btnJump.gameObject, _on);
		NGUITools.SetActive(btnSkill.gameObject, _on);
	}

	public void ToggleEnergyEmptyAlert(bool _on)
	{
		// The alert is set only when its state changes.
		if (energyEmptyAlert.activeSelf != _on)
			energyEmptyAlert.SetActive(_on);
	}

	public void ShowItemAlert(TYPE_ITEM _item, float _duration)
	{
		// Stopping the coroutines cancels the hide timer of an earlier alert, so a new alert gets
		// its full duration; any other coroutine on this panel stops too.
		StopAllCoroutines();
		itemAlert.SetActive(true);
		// The key comes from the item name in upper case: magnet gives "@UI_ITEM_MAGNET".
		lblItem.text = Localization2.Get("@UI_ITEM_" + _item.ToString().ToUpper());
		StartCoroutine(HideItemAlertAfter(_duration));
	}

	IEnumerator HideItemAlertAfter(float _duration)
	{
		yield return new CTSWaitForSeconds(_duration);
		HideItemAlert();
	}

	public void HideItemAlert()
	{
		itemAlert.SetActive(false);
	}

	public void SpawnComboMessage(int _combo)
	{
		// All the messages share one label, so each overwrites the last.
		lblMessage.text = string.Format("COMBO x{0}", _combo);
	}

	public void SpawnNormalScoreMessage(int _score, Vector3 _pos)
	{
		lblMessage.text = string.Format("+{0}", _score);
	}

	public void SpawnBigScoreMessage(int _score, Vector3 _pos)
	{
		lblMessage.text = string.Format("GREAT +{0}", _score);
	}

	public void SpawnComboScoreMessage(int _score, Vector3 _pos)
	{
		lblMessage.text = string.Format("COMBO +{0}", _score);
	}
	#endregion
}
