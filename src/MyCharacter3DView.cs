/*
 * Shows the player's current character model and swaps it whenever a change-my-character UI event
 * fires. The listener is removed on destroy, and only if the event dispatcher still exists.
 */
using UnityEngine;

public class MyCharacter3DView : Character3DView {

	public MyCharacter3DView() { }

	/// <summary>
	/// Init must be called explicitly. Until it runs, neither the model nor the event listener
	/// exists.
	/// </summary>
	public void Init() {
		CreateModel(G.ME.car.mid);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_MY_CUBIE_ON_UI, OnChangeMyCharacterOnUI);
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		if (G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_MY_CUBIE_ON_UI, OnChangeMyCharacterOnUI);
		}
	}

	private void OnChangeMyCharacterOnUI(EUIEvent _e) {
		ShowModel(G.ME.car.mid);
	}
}
