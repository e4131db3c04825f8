/// <summary>
/// Text lookup over NGUI's Localization. A key may carry arguments after "|" ("@AC_0033|3"); they
/// fill the text's "{%s}" marks in order, or its {0}, {1}... Text that is not a key comes back as is.
/// </summary>
public static class Localization2
{
	public static string Get(string _key)
	{
		if (string.IsNullOrEmpty(_key))
			return string.Empty;

		if (!_key.StartsWith("@") || _key.IndexOf('|') < 0)
			return Localization.Get(_key);

		string[] parts = _key.Split('|');
		string text = Localization.Get(parts[0]);
		for (int i = 1; i < parts.Length; i++)
		{
			int mark = text.IndexOf("{%s}");
			text = mark > -1 ? text.Remove(mark, 4).Insert(mark, parts[i]) : text.Replace("{" + (i - 1) + "}", parts[i]);
		}
		return text;
	}
}
