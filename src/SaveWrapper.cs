/*
 * Routes string saves through ObscuredPrefs, calling AntiCheat.Initialize before each key access;
 * Save only flushes and skips that call.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class SaveWrapper
{
	public static bool HasKey(string key)
	{
		AntiCheat.Initialize();
		return ObscuredPrefs.HasKey(key);
	}

	public static string GetString(string key)
	{
		AntiCheat.Initialize();
		return ObscuredPrefs.GetString(key);
	}

	public static void SetString(string key, string val)
	{
		AntiCheat.Initialize();
		ObscuredPrefs.SetString(key, val);
	}

	public static void DeleteKey(string key)
	{
		AntiCheat.Initialize();
		ObscuredPrefs.DeleteKey(key);
	}

	public static void Save()
	{
		ObscuredPrefs.Save();
	}
}
