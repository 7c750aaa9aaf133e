// Stand-in for NGUI's Localization: reads the CSV text asset "Localization" (KEY,English,Korean, quoted
// values, \n for a line break) and answers keys in the language that GAME_LANGUAGE picks (English by default).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string mLoaded;
	static Dictionary<string, string> mDictionary;

	/// <summary>The column that Get reads: GAME_LANGUAGE, English by default.</summary>
	public static string language
	{
		get
		{
			string lang = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
			return string.IsNullOrEmpty(lang) ? "English" : lang;
		}
	}

	/// <summary>The text for key in the current language, or the key itself when it has none.</summary>
	public static string Get(string key, bool warnIfMissing = true)
	{
		if (mDictionary == null || mLoaded != language) Load();
		string value;
		if (key != null && mDictionary.TryGetValue(key, out value)) return value;
		if (warnIfMissing) Debug.LogWarning("Localization key not found: '" + key + "'");
		return key;
	}

	static void Load()
	{
		mLoaded = language;
		mDictionary = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null) return;
		List<List<string>> rows = ParseCsv(asset.text);
		if (rows.Count == 0) return;
		int column = rows[0].IndexOf(mLoaded);
		if (column < 1) return;
		for (int i = 1; i < rows.Count; i++)
		{
			List<string> row = rows[i];
			if (row.Count > column && row[0].Length > 0) mDictionary[row[0]] = row[column].Replace("\\n", "\n");
		}
	}

	static List<List<string>> ParseCsv(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') cell.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(cell.ToString()); cell.Clear();
				rows.Add(row); row = new List<string>();
			}
			else cell.Append(c);
		}
		if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
		return rows;
	}
}
