using UnityEngine;

/// <summary>
/// The listener of the game's sounds, kept at the main camera.
/// </summary>
public class GameAudioListener : MonoBehaviour
{
	public static GameAudioListener Create()
	{
		GameObject go = new GameObject("GameAudioListener");
		go.AddComponent<AudioListener>();
		return go.AddComponent<GameAudioListener>();
	}

	void LateUpdate()
	{
		Camera cam = Camera.main;
		if (cam != null)
			transform.position = cam.transform.position;
	}
}
