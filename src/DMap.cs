using System.Collections.Generic;

/// <summary>
/// A chapter map or game track to build: its id (the cache file name), the file to download and
/// the MD5 hash of its blocks text.
/// </summary>
public class DMap
{
	public string id;
	public string file;
	public string hash;

	public DMap(Dictionary<string, object> _json)
	{
		id = _json["id"].ToString();
		file = _json["file"].ToString();
		hash = _json.Has("hash") ? _json["hash"].ToString() : string.Empty;
	}
}
