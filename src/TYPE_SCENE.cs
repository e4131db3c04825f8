/// <summary>
/// Game scenes in order. None is -1, so Splash, the first real scene, takes 0.
/// </summary>
public enum TYPE_SCENE
{
	None = -1,
	Splash,
	Intro,
	Tutorial,
	Title,
	Lobby,
	GameAdventure,
	GameRace,
	GameCrazy,
}
