/*
 * Loads key=value lines from the Resources text asset GameConfig on the first lookup. Later
 * lookups are answered from a dictionary, and absent keys give an empty string.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameConfig
{
	[System.NonSerialized]
	static Dictionary<string, string> values;

	static void Init()
	{
		if (values != null) return;
		// Created before loading, so a missing asset leaves an empty dictionary and is logged only
		// once.
		values = new Dictionary<string, string>();
		TextAsset ta = Resources.Load("GameConfig") as TextAsset;
		if (!ta) { Debug.LogError("GameConfig: missing Resources/GameConfig"); return; }
		foreach (string line in ta.text.Split('\n'))
		{
			int i = line.IndexOf('=');
			// The key must be non-empty, lines starting with # are skipped, and a later duplicate
			// key wins.
			if (i > 0 && !line.StartsWith("#")) values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
		}
	}

	public static string GetConfigValue(string key)
	{
		Init();
		string v;
		return values.TryGetValue(key, out v) ? v : string.Empty;
	}

	public static bool GetConfigValueAsBool(string key)
	{
		string v = GetConfigValue(key).ToLower();
		// Case-insensitive: "TRUE" and "1" both give true.
		return v == "true" || v == "1";
	}

	public static string GetApplicationVersion()
	{
		return GetConfigValue("ApplicationVersion");
	}
}
