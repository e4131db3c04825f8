/*
 * Plays the unlock animation. The screen is blocked and all map blocks start rising. After 0.4
 * seconds the character is shown and dropped from 2 units above its position over 0.35 seconds,
 * and when the fall ends the block is lifted and the stored callback runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class CrazyUnlockActor : MonoBehaviour {
	CharacterOnCrazyMap character = null;
	CrazyMapBlockMover crazyMapBlockMover = null;

	readonly float FALL_DURATION = 0.35f;
	readonly float FALL_HEIGHT = 2.0f;

	Action onEnd = () => {};

	public void Init(CharacterOnCrazyMap _character, CrazyMapBlockMover _crazyMapBlockMover) {
		character = _character;
		crazyMapBlockMover = _crazyMapBlockMover;
	}

	public void Play(Action _onEnd) {
		onEnd = _onEnd;
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		PlayStep_1();
	}

	void PlayStep_1() {
		// The rise is not awaited, so the fixed delay below starts the fall while the blocks may
		// still be moving.
		crazyMapBlockMover.MoveUpAll(() => {});
		StartCoroutine(DoAfterDelay(() => {
			PlayStep_2();
		}, 0.4f));
	}

	void PlayStep_2() {
		character.Show();
		Vector3 _charPos = character.GetCharacterPos();
		character.MoveOutOfScreen();
		Vector3 _startPos = new Vector3(_charPos.x, _charPos.y + FALL_HEIGHT, _charPos.z);
		Vector3 _endPos = _charPos;
		character.Fall(_startPos, _endPos, FALL_DURATION, () => {
			PlayStep_Final();
		});
	}

	void PlayStep_Final() {
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		onEnd();
	}

	IEnumerator DoAfterDelay(Action _do, float _delay) {
		yield return new WaitForSeconds(_delay);
		_do();
	}
}
