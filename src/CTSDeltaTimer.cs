using UnityEngine;

/// <summary>
/// The game clock: each frame Game.deltaTime is the engine's frame time scaled by Game.timeScale,
/// and 0 while the game is paused. The CTS components and the race run on it.
/// </summary>
public class CTSDeltaTimer : SingletonMB<CTSDeltaTimer>
{
	/// <summary>
	/// A scene starts at normal speed (a replay may have changed it).
	/// </summary>
	public void Init()
	{
		Game.timeScale = 1f;
		Game.deltaTime = 0f;
	}

	private void Update()
	{
		Game.deltaTime = Game.isPaused ? 0f : Time.deltaTime * Game.timeScale;
	}
}
