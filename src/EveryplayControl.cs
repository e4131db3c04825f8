using System.Collections.Generic;

/// <summary>
/// Gameplay video recording (Everyplay). Recording is a device service; here the recording state is kept.
/// </summary>
public static class EveryplayControl
{
	private static bool started;
	private static bool paused;

	public static void StartRecording()
	{
		started = true;
		paused = false;
	}

	public static void PauseRecording()
	{
		if (started) paused = true;
	}

	public static void ResumeRecording()
	{
		paused = false;
	}

	public static bool IsRecordStarted()
	{
		return started;
	}

	public static void StopRecording(Dictionary<string, object> _metadata)
	{
		started = false;
		paused = false;
	}
}
