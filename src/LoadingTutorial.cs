// A gameplay tip shown on the loading screen (prefabs Loading/Combo, Loading/CheckPoint …): its picture and the tip text key.
using UnityEngine;

public class LoadingTutorial : MonoBehaviour
{
	[SerializeField] private string tipKey = string.Empty;

	public string GetTip()
	{
		return Localization2.Get(tipKey);
	}
}
