using System.Collections;
using UnityEngine;

/// <summary>
/// The boss-defeat show of a boss stage: when the game ends with the boss at 0 hp, the camera turns
/// to the shaking boss, the boss goes down, and END_BOSS_CLEAR_ACT lets the stage show its clear;
/// with the boss still standing at the lap's end, END_BOSS_CLEAR_ACT follows at once.
/// </summary>
public class BossClearActor : MonoBehaviour
{
	public float showTime = 2f;

	BossControl boss;
	GameCamera cam;
	PanelGameUiBase ui;

	public void Init(BossControl _boss, GameCamera _cam, PanelGameUiBase _ui)
	{
		boss = _boss;
		cam = _cam;
		ui = _ui;
		G.ED.AddEventListener<EGameEvent>(CubieEventType.GAME_END, OnGameEnd);
	}

	void OnGameEnd(EGameEvent _e)
	{
		if (boss.hp == 0)
			StartCoroutine(Play());
		else
			G.ED.DispatchEvent(new EGameEvent { type = CubieEventType.END_BOSS_CLEAR_ACT, pos = boss.transform.position });
	}

	IEnumerator Play()
	{
		ui.ToggleCarControls(false);
		cam.SetFollowTarget(boss.transform, TYPE_CAMERA_TARGET.boss);
		cam.Shake(showTime, true);
		yield return new WaitForSeconds(showTime);
		boss.gameObject.SetActive(false);
		G.ED.DispatchEvent(new EGameEvent { type = CubieEventType.END_BOSS_CLEAR_ACT, pos = boss.transform.position });
	}
}
