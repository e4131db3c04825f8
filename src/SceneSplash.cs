/*
 * Applies Unity settings and picks a resolution by quality. Once the resolution callback reaches
 * ProcEnd, it leaves for the title or intro scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneSplash : SceneBase 
{
	private int endCount;

	public SceneSplash() {}

	void Awake() 
	{
		G.InitUnitySetting();

		sceneType = TYPE_SCENE.Splash;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		InitScene();
	}

	protected override void InitScene()
	{
		base.InitScene();

		SingletonMB<ResolutionControl>.instance.SetResolutionByQuality(
			() => 
			{
				ProcEnd();
			});
	}

	private void PlayGooglePlayMovie()
	{
		Handheld.PlayFullScreenMovie("GooglePlaySplashMovie.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
		StartCoroutine(WaitForGooglePlayMovie());
	}

	IEnumerator WaitForGooglePlayMovie()
	{
		yield return new WaitForSeconds(0.4f);

		ProcEnd();	
	}

	private void ProcEnd()
	{
		// Counts calls so that only the first ProcEnd changes scene; later calls, such as one from
		// the movie wait, do nothing.
		endCount++;

		if (endCount == 1)
		{
			SceneChanger.ChangeToTitleOrIntro();
		}			
	}
}
