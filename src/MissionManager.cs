/*
 * Keeps the mission list from a prefab loaded from Resources on first use, and a static map of
 * stars per mission clamped to 0–3. The stars round-trip through a JSON object whose field m is an
 * array of {n: name, s: stars}.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MissionManager : MonoBehaviour
{
	[System.Serializable]
	public class MissionData
	{
		public string scene_name = string.Empty;
	}

	public MissionData[] missions;
	public string tutorialMission = "Tutorial";
	public string humanFirstMission = string.Empty;
	public string dwarfFirstMission = string.Empty;
	public string elfFirstMission = string.Empty;
	public string greenskinFirstMission = string.Empty;

	[System.NonSerialized]
	static MissionManager inst;
	[System.NonSerialized]
	static Dictionary<string, int> stars = new Dictionary<string, int>();

	public static MissionManager instance { get { Init(); return inst; } }

	public static MissionData[] data { get { Init(); return inst.missions; } }

	static void Init()
	{
		if (inst) return;
		// DontDestroyOnLoad keeps the copy across scene loads, so later calls return early.
		GameObject go = (GameObject)Instantiate(Resources.Load("_PARAMETERS/MissionManager"));
		DontDestroyOnLoad(go);
		inst = (MissionManager)go.GetComponent(typeof(MissionManager));
	}

	public static void ClearAllMembers()
	{
		Init();
		stars.Clear();
	}

	public static int GetStars(string mission)
	{
		int s;
		return mission != null && stars.TryGetValue(mission, out s) ? s : 0;
	}

	public static void SetStars(string mission, int s)
	{
		// AddStar at 3 stays at 3; a negative value becomes 0.
		stars[mission] = Mathf.Clamp(s, 0, 3);
	}

	public static void AddStar(string mission)
	{
		SetStars(mission, GetStars(mission) + 1);
	}

	public static int GetAllStars()
	{
		int sum = 0;
		foreach (int s in stars.Values) sum += s;
		return sum;
	}

	public static JSONObject GetSave()
	{
		JSONObject m = new JSONObject(JSONObject.Type.ARRAY);
		foreach (KeyValuePair<string, int> kv in stars)
		{
			// Missions with no stars are left out; after loading, GetStars still gives 0 for them.
			if (kv.Value <= 0) continue;
			JSONObject js = new JSONObject(JSONObject.Type.OBJECT);
			js.AddField("n", kv.Key);
			js.AddField("s", kv.Value);
			m.Add(js);
		}
		JSONObject save = new JSONObject(JSONObject.Type.OBJECT);
		save.AddField("m", m);
		return save;
	}

	public static void LoadSave(JSONObject jsonSave)
	{
		stars.Clear();
		// Stars are cleared first, so a null save or one without an m array leaves none.
		if (!jsonSave) return;
		JSONObject m = jsonSave.GetField("m");
		if (!m || m.type != JSONObject.Type.ARRAY) return;
		foreach (JSONObject js in m.list)
		{
			string n = null; int s = 0;
			js.GetField(ref n, "n");
			js.GetField(ref s, "s");
			if (!string.IsNullOrEmpty(n)) SetStars(n, s);
		}
	}

	/// <summary>
	/// Sums the raw s fields without clamping or name checks, so a saved s of 5 counts 5 here but 3
	/// after LoadSave.
	/// </summary>
	public static int GetStarsFromSave(JSONObject jsonSave)
	{
		int sum = 0;
		JSONObject m = jsonSave ? jsonSave.GetField("m") : null;
		if (m && m.type == JSONObject.Type.ARRAY)
			foreach (JSONObject js in m.list)
			{
				int s = 0;
				js.GetField(ref s, "s");
				sum += s;
			}
		return sum;
	}
}
