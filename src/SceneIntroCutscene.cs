/*
 * Plays the cutscene movie, using its filename and embedded flag from CDSettings, then switches to
 * the tutorial.
 */
using UnityEngine;

public class SceneIntroCutscene : SceneMovieBase
{
	public override void LoadMovieInfo()
	{
		this.filename = CDSettings.instance.cutSceneMovie.filename;
		this.embeded = CDSettings.instance.cutSceneMovie.embeded;
		this.PlayMovie();
	}

	public override void OnEndMovie()
	{
		SceneChanger.ChangeToTutorial();
	}
}
