/*
 * Shows a smoothed frame rate, only when the fps setting is on.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour {
	[SerializeField] private UILabel lblFps = null;
	
	private float deltaTime;

	private void Awake() {
		if(UserStorage.Setting.fps == false) {
			gameObject.SetActive(false);

			return;
		}
	}

	void Update() {
		// Exponential moving average that gives each new frame 10% weight. For example, an average
		// of 0.02 and a 0.03 s frame gives 0.021, which is shown as 47.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		int fps = Mathf.FloorToInt(1.0f / deltaTime);
		// Uses the table's prebuilt string when it holds this value, and formats the number
		// otherwise.
		if(Constants.INT_STRING.ContainsKey(fps)) {
			lblFps.text = Constants.INT_STRING[fps];
		} else {
			lblFps.text = fps.ToString();
		}
	}
}
