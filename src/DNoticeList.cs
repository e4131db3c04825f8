using System.Collections.Generic;

/// <summary>
/// The notice store (G.NOTICE): the notice and event popups of the UDW notice list ("LinkURL",
/// "ImageURL" per item), the ids the player chose not to see again today, the lobby notice count
/// and the latest notice stamp.
/// </summary>
public class DNoticeList
{
	private const string KEY_BLOCK_IDS = "Notice.blockIds";
	private const string KEY_LATEST_STAMP = "Notice.latestStamp";

	public List<DNotice> infos = new List<DNotice>();

	private int lobbyNoticeCount;
	private int latestStamp;

	public int total
	{
		get { return infos.Count; }
	}
	public bool hasLobbyNotice
	{
		get { return lobbyNoticeCount > 0; }
	}

	public void Add(TYPE_NOTICE _type, Dictionary<string, object> _json)
	{
		string link = _json.Has("LinkURL") ? _json["LinkURL"].ToString() : string.Empty;
		string img = _json.Has("ImageURL") ? _json["ImageURL"].ToString() : string.Empty;
		infos.Add(new DNotice(_type, link, img));
	}

	public bool IsBlocked(string _id)
	{
		return System.Array.IndexOf(EncryptedPlayerPrefs.GetStringArray(KEY_BLOCK_IDS), _id) > -1;
	}
	public void ToggleBlock(string _id)
	{
		var ids = new List<string>(EncryptedPlayerPrefs.GetStringArray(KEY_BLOCK_IDS));
		if (!ids.Remove(_id))
			ids.Add(_id);
		EncryptedPlayerPrefs.SetStringArray(KEY_BLOCK_IDS, ids.ToArray());
	}
	public void ClearBlockIds()
	{
		EncryptedPlayerPrefs.SetStringArray(KEY_BLOCK_IDS, new string[0]);
	}

	public void SetLobbyNoticeCount(int _count)
	{
		lobbyNoticeCount = _count;
	}

	public void SetLatestStamp(int _stamp)
	{
		latestStamp = _stamp;
	}
	/// <summary>
	/// Keeps the latest stamp as seen (the notice button was opened).
	/// </summary>
	public void UpdateLatestStamp()
	{
		EncryptedPlayerPrefs.SetInt(KEY_LATEST_STAMP, latestStamp);
	}
}
