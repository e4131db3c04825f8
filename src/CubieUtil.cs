/// <summary>
/// Stage/chapter ids (DAdventureLobby.STAGE_PER_CHAPTER stages a chapter, numbered on from 1) and
/// card names from the data file.
/// </summary>
public static class CubieUtil
{
	public static int GetChapterID(int _stageId)
	{
		return (_stageId - 1) / DAdventureLobby.STAGE_PER_CHAPTER + 1;
	}

	public static int GetFirstStageID(int _chapterId)
	{
		return (_chapterId - 1) * DAdventureLobby.STAGE_PER_CHAPTER + 1;
	}

	public static int GetFinalStageID(int _chapterId)
	{
		return _chapterId * DAdventureLobby.STAGE_PER_CHAPTER;
	}

	public static string GetCubieName(int _pid)
	{
		return Singleton<TableCar>.instance.GetInfo(_pid, true).name;
	}

	public static string GetPetName(int _pid)
	{
		return Singleton<TablePet>.instance.GetInfo(_pid, true).name;
	}
}
