/// <summary>
/// Ad scenes numbered 1 to 11, so zero names no scene.
/// </summary>
public enum TYPE_AD_SCENE
{
	battery = 1,
	revive = 2,
	gameEnd = 3,
	eventShop = 4,
	spin = 5,
	retryCrazy = 6,
	cubeShop = 7,
	advFail = 8,
	rac5Fail = 9,
	advClear = 10,
	gameReady = 11,
}
