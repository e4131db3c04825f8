using UnityEngine;

/// <summary>
/// Keeps the session alive: sends PING five minutes after the wait last started. Stopped while the
/// app is paused; Reset starts the wait again on resume, on the INIT reply, when a PING goes out and
/// after a store purchase (other API calls leave it running).
/// </summary>
public class HeartBeatManager : SingletonMB<HeartBeatManager>
{
	private const float INTERVAL = 300f;

	private bool running;
	private float nextTime;

	public void Reset()
	{
		running = true;
		nextTime = Time.realtimeSinceStartup + INTERVAL;
	}

	/// <summary>
	/// A store purchase takes the player away from the game; the wait starts again, as in UDWManager.
	/// </summary>
	public void ResetByStore()
	{
		Reset();
	}

	public void Stop()
	{
		running = false;
	}

	private void Update()
	{
		if (!running || Time.realtimeSinceStartup < nextTime)
			return;

		// Only a signed-in player has a session to keep.
		if (G.ME == null || string.IsNullOrEmpty(G.API_HOST))
		{
			Reset();
			return;
		}

		Reset();
		RequestUtil.Api("PING");
	}
}
