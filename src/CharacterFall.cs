/*
 * Drops a character to a target position with a bouncing iTween, moving it off-screen first; call
 * SetCharacter before Fall, and the end callback runs on completion.
 */
using UnityEngine;

public class CharacterFall : MonoBehaviour {
	private GameObject character;

	private System.Action onEnd = () => { };

	public void SetCharacter( GameObject _character ) {
		character = _character;
	}

	public void Fall( Vector3 _from , Vector3 _to , float _duration , System.Action _onEnd ) {
		onEnd = _onEnd;

		MoveCharacterOutOfScreen();

		// The tween animates a Vector3 and calls OnUpdateFall and OnCompleteFall on this object by
		// name, so renaming those methods breaks the fall.
		iTween.ValueTo( character.gameObject ,
			iTween.Hash(
				"name" , "CharacterOnCrazyMapFall" ,
				"from" , _from ,
				"to" , _to ,
				"time" , _duration ,
				"easetype" , iTween.EaseType.easeOutBounce ,
				"onupdate" , "OnUpdateFall" ,
				"onupdatetarget" , gameObject ,
				"oncomplete" , "OnCompleteFall" ,
				"oncompletetarget" , gameObject
			)
		);
	}

	private void OnUpdateFall( Vector3 _curPos ) {
		character.transform.position = _curPos;
	}

	private void OnCompleteFall() {
		onEnd.Invoke();
	}

	private void MoveCharacterOutOfScreen() {
		character.transform.position = new Vector3( character.transform.position.x , 10000 , character.transform.position.z );
	}
}
