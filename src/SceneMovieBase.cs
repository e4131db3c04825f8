/*
 * Plays a full-screen intro movie, either bundled with the app or cached under the persistent data
 * path, and downloads it from the CDN when it is missing. After playback it calls the OnEndMovie
 * hook. Awake sets the scene type, runs InitScene and then the LoadMovieInfo hook; both hooks are
 * virtual and empty here.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class SceneMovieBase : SceneBase 
{
	protected string filename = null;
	protected bool embeded = true;

	public SceneMovieBase() {}

	void Awake() 
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		sceneType = TYPE_SCENE.Intro;
		InitScene();

		LoadMovieInfo();
	}
		
	public virtual void LoadMovieInfo()
	{
	}

	public virtual void OnEndMovie()
	{
	}

	protected void PlayMovie()
	{
		if (embeded)
		{
			DoPlayMovie(filename, true);
		}
		else
		{
			string localFilepath = Path.Combine(Application.persistentDataPath, filename);

			if (StreamingAssetUtil.FileExists(filename))
			{
				DoPlayMovie(localFilepath);
			}
			else
			{
				DownloadMovie(G.CDN_HOST + "intro/" + filename, localFilepath, () => {
					DoPlayMovie(localFilepath);
				});
			}		
		}
	}

	private void DoPlayMovie(string filepath, bool isEmbeded = false)
	{
		Handheld.PlayFullScreenMovie(filepath, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		StartCoroutine(WaitForMovieEnd());
	}

	IEnumerator WaitForMovieEnd()
	{
		// Unity pauses while a full-screen movie plays, so this short delay counts only once
		// playback has ended or been cancelled by input.
		yield return new WaitForSeconds(0.4f);

		OnEndMovie();
	}

	private void DownloadMovie(string url, string filepath, System.Action callback)
	{
		StartCoroutine(DoDownloadMovie(url, filepath, callback));
	}

	IEnumerator DoDownloadMovie(string url, string filepath, System.Action callback)
	{
		WWW www = new WWW(url);		
		yield return www;

		while(!www.isDone)
		{
			yield return null;
		}

		// The bytes are written only when there is no error, but the callback runs either way.
		if (string.IsNullOrEmpty(www.error))
		{
			File.WriteAllBytes(filepath, www.bytes);
		}

		www.Dispose();
		callback();
	}
}
