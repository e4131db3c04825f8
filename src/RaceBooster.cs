/// <summary>
/// Booster panel that keeps its saved selections in UserStorage.Game.boosterLockRace.
/// </summary>
public class RaceBooster : BoosterBase
{
	public override int[] GetSaveData()
	{
		return UserStorage.Game.boosterLockRace;
	}

	public override void Save( int[] _infoList )
	{
		UserStorage.Game.boosterLockRace = _infoList;
	}
}
