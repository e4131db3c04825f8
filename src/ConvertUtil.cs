using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Hashes and text conversions.
/// </summary>
public static class ConvertUtil
{
	/// <summary>
	/// MD5 of the text's UTF-8 bytes, as lower-case hex.
	/// </summary>
	public static string MD5(string _text)
	{
		using (var md5 = System.Security.Cryptography.MD5.Create())
			return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(_text)));
	}

	/// <summary>
	/// MD5 of the stream's bytes (a cached map file), as lower-case hex.
	/// </summary>
	public static string MD5(Stream _stream)
	{
		using (var md5 = System.Security.Cryptography.MD5.Create())
			return ToHex(md5.ComputeHash(_stream));
	}

	/// <summary>
	/// The default nickname of a platform account: "Cubie" and six hex digits of its id's hash.
	/// </summary>
	public static string CreateNick(string _platformId)
	{
		return "Cubie" + MD5(_platformId ?? string.Empty).Substring(0, 6).ToUpper();
	}

	/// <summary>
	/// Base64 with '-' and '_' for '+' and '/', so it can go in a URL or form unescaped.
	/// </summary>
	public static string Base64ToWebSafeBase64(string _base64)
	{
		return _base64.Replace('+', '-').Replace('/', '_');
	}

	private static string ToHex(byte[] _bytes)
	{
		var sb = new StringBuilder(_bytes.Length * 2);
		foreach (byte b in _bytes)
			sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
}
