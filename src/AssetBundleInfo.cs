/// <summary>
/// One asset bundle to download: its file name, its URL and its version (for the cache).
/// </summary>
public class AssetBundleInfo
{
	public string name;
	public string url;
	public int version;
}
