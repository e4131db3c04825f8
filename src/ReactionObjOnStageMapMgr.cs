// The stage map's objects in the new-chapter act: the cubie hides and a pumpkin stands in for it, sends a
// cubie stone to the chapter boss and goes; then the cubie falls back in.
using System;
using System.Collections;
using UnityEngine;

public class ReactionObjOnStageMapMgr : MonoBehaviour
{
	readonly string PUMPKIN_PATH = "LobbyKit/Items/PI_Pumpkin";
	readonly string STONE_PATH = "LobbyKit/Items/PI_CubieStone";
	readonly float FALL_HEIGHT = 3f;
	readonly float FALL_DURATION = 0.35f;
	readonly float STONE_DURATION = 1f;
	readonly float FLASH_DURATION = 0.4f;

	GameObject character;
	Transform stageMap;
	GameObject pumpkin;

	/// <summary>
	/// Must run before CreatePumpkin and the stone act, which both spawn their objects under
	/// stageMap.
	/// </summary>
	public void Init(GameObject _character, Transform _stageMap)
	{
		character = _character;
		stageMap = _stageMap;
	}

	public void HideCharacter()
	{
		if (null != character)
			character.SetActive(false);
	}

	public void ShowCharacter()
	{
		if (null != character)
			character.SetActive(true);
	}

	public void CreatePumpkin()
	{
		// The pumpkin takes the character's place and facing, so the hidden cubie looks replaced
		// in place.
		pumpkin = ResourceUtil.CreateGameObject(stageMap, PUMPKIN_PATH);
		if (null != character)
		{
			pumpkin.transform.position = character.transform.position;
			pumpkin.transform.rotation = character.transform.rotation;
		}
	}

	public void PlayCubieStoneSendAct()
	{
		// The stone starts from the pumpkin's position, so CreatePumpkin must have run first.
		StartCoroutine(SendCubieStone());
	}

	/// The cubie drops onto its place from above.
	public void FallCharacter(Action _onEnd)
	{
		if (null == character)
		{
			// With no character there is nothing to drop, so the caller goes on at once.
			_onEnd();
			return;
		}
		CharacterFall _fall = character.GetComponent<CharacterFall>();
		if (null == _fall)
		{
			_fall = character.AddComponent<CharacterFall>();
			_fall.SetCharacter(character);
		}
		Vector3 _to = character.transform.position;
		// The fall starts FALL_HEIGHT above the current spot: from y 0 it starts at y 3 and lands
		// at y 0 after 0.35 s.
		Vector3 _from = new Vector3(_to.x, _to.y + FALL_HEIGHT, _to.z);
		_fall.Fall(_from, _to, FALL_DURATION, () => {
			G.DispatchEvent(EventCreator.MoveEndCharacterOnStageMap(G.stageId));
			_onEnd();
		});
	}

	IEnumerator SendCubieStone()
	{
		BossOnStageMap _boss = stageMap.GetComponentInChildren<BossOnStageMap>();
		// With no boss on the map, the stone step and flash are skipped and only the pumpkin is
		// removed.
		if (null != _boss)
		{
			GameObject _stone = ResourceUtil.CreateGameObject(stageMap, STONE_PATH);
			_stone.transform.position = pumpkin.transform.position;
			bool _arrived = false;
			_stone.AddComponent<JumpActor>().Jump(_boss.transform, 2f, STONE_DURATION, () => { _arrived = true; });
			// Waits frame by frame until the jump's callback sets the flag.
			while (!_arrived)
				yield return null;
			Destroy(_stone);
			// the boss flashes white
			G.DispatchEvent(EventCreator.CompleteCubieStoneSendToBoss());
			yield return new WaitForSeconds(FLASH_DURATION);
		}
		// The pumpkin goes on both paths, then the event tells listeners it is gone.
		Destroy(pumpkin);
		G.DispatchEvent(EventCreator.HidePumpkinAfterSendCubieStone());
	}
}
