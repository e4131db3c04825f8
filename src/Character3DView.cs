/*
 * Loads the character (car) model for a model id, using the panel variant of its prefab path.
 */
using UnityEngine;

public class Character3DView : Base3DView {

	public Character3DView() { }

	protected override string GetModelPath(int _mid) {
		return PrefabUtil.GetCarModel(_mid, TYPE_CP_MODEL.panel);
	}
}
