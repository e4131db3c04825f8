/*
 * Sets this object's UILabel text at Awake from a localization key chosen by platform: labelIOS on
 * iPhone or tvOS players and labelAOS everywhere else, the editor included.
 */
using UnityEngine;

public class UiPlatformLocalize : MonoBehaviour {

#region Inspector variables

	[SerializeField]
	private string labelIOS;
	[SerializeField]
	private string labelAOS;

#endregion

#region Member variables

	private UILabel lbl;

#endregion

#region MonoBehaviour functions

	private void Awake() {

		lbl = gameObject.GetComponent<UILabel>();

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.tvOS)
		{
			lbl.text = Localization2.Get(labelIOS);
		}
		else
		{
			lbl.text = Localization2.Get(labelAOS);
		}
	}

#endregion
}
