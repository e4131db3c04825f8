/*
 * Shows the player's current pet model and reloads it whenever a change-my-pet UI event fires. The
 * listener is removed on destroy, and only if the event dispatcher still exists.
 */
using UnityEngine;

public class MyPet3DView : Pet3DView {

	public MyPet3DView() { }

	/// <summary>
	/// Init must be called explicitly to load the first model and subscribe.
	/// </summary>
	public void Init() {
		CreateModel(G.ME.pet.mid);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPetOnUI);
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		if (G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPetOnUI);
		}
	}

	private void OnChangeMyPetOnUI(EUIEvent _e) {
		ShowModel(G.ME.pet.mid);
	}
}
