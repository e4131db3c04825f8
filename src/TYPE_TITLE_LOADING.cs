/// <summary>
/// Title loading steps, checks then downloads, with none as 0.
/// </summary>
public enum TYPE_TITLE_LOADING
{
	none,

	checkFriends,
	checkData,
	
	downloadData,
	downloadNotice,
	downloadEvent,
	
	downloadAsset,
}
