using System.Collections.Generic;

/// <summary>
/// The friend list (G.FRIENDS): friends of the social platform, and those of them the server
/// knows as game users (their profile and key-sending state).
/// </summary>
public class DFriend
{
	public List<DUserFriend> users = new List<DUserFriend>();
	// platform ids the server reports invited: a platform friend listed again (the friend list refetches them) stays invited
	private HashSet<string> invitedPids = new HashSet<string>();

	/// <summary>
	/// Adds a platform friend, or updates the one with the same platform id.
	/// </summary>
	public void AddByPlatform(string _pid, string _name, string _faceUrl, int _smsStatus, int _pushStatus, int _publicStatus, bool _isGameFriend)
	{
		var user = GetUser(_pid, false);
		if (user == null)
		{
			user = new DUserFriend(string.Empty);
			user.pid = _pid;
			users.Add(user);
		}
		user.name = _name;
		user.faceRemoteUrl = _faceUrl;
		user.smsStatus = _smsStatus;
		user.pushStatus = _pushStatus;
		user.publicStatus = _publicStatus;
		user.isGameFriend = _isGameFriend;
		if (invitedPids.Contains(_pid))
			user.invited = true;
	}

	/// <summary>
	/// Adds or updates a friend the server reports as a game user (matched by platform id).
	/// </summary>
	public void AddByServer(Dictionary<string, object> _json)
	{
		var user = GetUser(_json["pid"].ToString(), false);
		if (user == null)
		{
			user = new DUserFriend(string.Empty);
			users.Add(user);
		}
		user.UpdateByJson(_json);
		user.isGameFriend = true;
	}

	/// <summary>
	/// Marks a platform friend as invited, and again whenever the platform lists it anew.
	/// </summary>
	public void UpdateInvitedUser(Dictionary<string, object> _json)
	{
		invitedPids.Add(_json["pid"].ToString());
		var user = GetUser(_json["pid"].ToString(), false);
		if (user != null)
			user.invited = true;
	}

	/// <summary>
	/// Platform ids of all friends, comma-joined.
	/// </summary>
	public string GetFriendIdList()
	{
		return string.Join(",", users.ConvertAll(e => e.pid));
	}

	/// <summary>
	/// Platform ids to refresh from the server: every friend, as the game users among them can change.
	/// </summary>
	public string GetFriendIdListForUpdate()
	{
		return GetFriendIdList();
	}

	public List<DUserFriend> GetGameUsers()
	{
		return users.FindAll(e => e.isGameFriend);
	}
	public List<DUserFriend> GetPlatformUsers()
	{
		return users.FindAll(e => !e.isGameFriend);
	}

	/// <summary>
	/// The friend with this game uid (_byUid) or platform id, or null.
	/// </summary>
	public DUserFriend GetUser(string _id, bool _byUid)
	{
		return users.Find(e => (_byUid ? e.uid : e.pid) == _id);
	}
}
