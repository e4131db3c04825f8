/*
 * Loads the pet model for a model id, using the panel variant of its prefab path.
 */
using UnityEngine;

public class Pet3DView : Base3DView {

	public Pet3DView() { }

	protected override string GetModelPath(int _mid) {
		return PrefabUtil.GetPetModel(_mid, TYPE_CP_MODEL.panel);
	}
}
