// Stands in for NGUI's Localization: key lookup in a CSV whose header is "KEY,<lang1>,<lang2>,...".
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	public delegate byte[] LoadFunction(string path);

	// Gives the bytes of the named asset ("Localization"); else Resources is read.
	public static LoadFunction loadFunction;
	// Cleared to make the next lookup load the text again.
	public static bool localizationHasBeenSet = false;

	private static string[] mLanguages = new string[0];
	private static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	private static string mLanguage;
	private static int mColumn;

	public static string[] knownLanguages { get { Load(); return mLanguages; } }

	// Kept in PlayerPrefs "Language"; an unknown one reads the first column.
	public static string language
	{
		get { Load(); return mLanguage; }
		set
		{
			Load();
			mLanguage = value;
			mColumn = Math.Max(0, Array.IndexOf(mLanguages, value));
			PlayerPrefs.SetString("Language", value);
		}
	}

	// The text for the key in the current language, or the key itself when missing.
	public static string Get(string _key)
	{
		if (_key == null) return null;
		Load();
		string[] v;
		return mDictionary.TryGetValue(_key, out v) && mColumn < v.Length ? v[mColumn] : _key;
	}

	public static bool Exists(string _key)
	{
		Load();
		return _key != null && mDictionary.ContainsKey(_key);
	}

	public static bool LoadCSV(TextAsset _asset) { return _asset != null && LoadCSV(_asset.bytes); }

	public static bool LoadCSV(byte[] _bytes)
	{
		if (_bytes == null) return false;
		List<List<string>> rows = ReadCSV(Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'));
		if (rows.Count == 0 || rows[0].Count < 2) return false;

		List<string> header = rows[0];
		mLanguages = new string[header.Count - 1];
		for (int i = 1; i < header.Count; i++) mLanguages[i - 1] = header[i].Trim();

		mDictionary = new Dictionary<string, string[]>();
		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			string key = row[0].Trim();
			if (key.Length == 0) continue;
			string[] values = new string[row.Count - 1];
			for (int i = 1; i < row.Count; i++) values[i - 1] = row[i].Replace("\\n", "\n");
			mDictionary[key] = values;
		}

		if (mLanguage == null) mLanguage = PlayerPrefs.GetString("Language", mLanguages[0]);
		mColumn = Array.IndexOf(mLanguages, mLanguage);
		if (mColumn < 0) { mColumn = 0; mLanguage = mLanguages[0]; }
		localizationHasBeenSet = true;
		return true;
	}

	private static void Load()
	{
		if (localizationHasBeenSet) return;
		localizationHasBeenSet = true;
		byte[] bytes = loadFunction != null ? loadFunction("Localization") : null;
		if (bytes == null)
		{
			TextAsset asset = Resources.Load<TextAsset>("Localization");
			if (asset != null) bytes = asset.bytes;
		}
		LoadCSV(bytes);
	}

	// Rows of cells; a quoted cell may hold commas, line breaks and doubled quotes.
	private static List<List<string>> ReadCSV(string _text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < _text.Length; i++)
		{
			char c = _text[i];
			if (quoted)
			{
				if (c != '"') cell.Append(c);
				else if (i + 1 < _text.Length && _text[i + 1] == '"') { cell.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < _text.Length && _text[i + 1] == '\n') i++;
				row.Add(cell.ToString()); cell.Clear();
				rows.Add(row);
				row = new List<string>();
			}
			else cell.Append(c);
		}
		if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
		return rows;
	}
}
