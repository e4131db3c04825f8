/*
 * Deactivates the assigned object once, in Start.
 */
using UnityEngine;

public class UiObjectAuToggle : MonoBehaviour {

#region Inspector variables

	[SerializeField]
	private GameObject obj;

#endregion

#region MonoBehaviour functions

	private void Start() {

		obj.SetActive(false);
	}

#endregion
}
