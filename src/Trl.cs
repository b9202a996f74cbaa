/*
 * Looks up translated texts that are loaded once, on first use, from the current language's
 * Resources text asset. An unknown key comes back unchanged, so plain text passes through.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Trl
{
	[System.NonSerialized]
	static Dictionary<string, string> texts;
	[System.NonSerialized]
	static string language = "English";

	static void Init()
	{
		if (texts != null) return;
		texts = new Dictionary<string, string>();
		TextAsset ta = Resources.Load("Trl/" + language) as TextAsset;
		if (!ta) { Debug.LogError("Trl: missing texts Trl/" + language); return; }
		foreach (string line in ta.text.Split('\n'))
		{
			int i = line.IndexOf('=');
			// Lines are key=value; lines starting with # or with nothing before the first = are
			// skipped. A later duplicate key wins, and \n in a value becomes a newline.
			if (i > 0 && !line.StartsWith("#")) texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
	}

	public static bool Has(string key)
	{
		Init();
		return key != null && texts.ContainsKey(key);
	}

	public static string Get(string key)
	{
		return Has(key) ? texts[key] : key;
	}

	public static string GetNoBreaks(string key)
	{
		return Get(key).Replace("\n", " ");
	}

	public static string GetFormat(string key, params object[] args)
	{
		string s = Get(key);
		for (int i = 0; i < args.Length; i++) s = s.Replace("{" + i + "}", "" + args[i]);
		return s;
	}

	public static string GetLanguage()
	{
		return language;
	}
}
