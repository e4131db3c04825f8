/*
 * Plays the intro movie, using its filename and embedded flag from CDSettings, then switches to
 * the title scene.
 */
using UnityEngine;

public class SceneIntroMovie : SceneMovieBase
{
	public override void LoadMovieInfo()
	{
		this.filename = CDSettings.instance.introMovie.filename;
		this.embeded = CDSettings.instance.introMovie.embeded;
		this.PlayMovie();
	}

	public override void OnEndMovie()
	{
		SceneChanger.ChangeToTitle();
	}
}
