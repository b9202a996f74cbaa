/*
 * Stores and restores mission progress in SaveWrapper as one '#'-separated string per mission,
 * keyed by prefix plus the mission name, along with a key that remembers the last mission saved.
 * SaveMission writes the version, the mission, chest, gate and teleport state, a count of live
 * non-simple units, each of those units' strings, the skirmish state and the difficulty, and
 * LoadMission reads the fields back in the same order. LoadGame sets loadOnStart and reloads the
 * scene. Start then loads the save and deletes it from storage, and blockSave stays true until
 * Start finishes, so earlier SaveMission calls do nothing. Cloud export and import wrap the last
 * save together with its mission name.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SaveLoadManager : MonoBehaviour
{
	[System.NonSerialized]
	public static bool blockSave = true;
	[System.NonSerialized]
	public static bool loadOnStart = false;

	private static string prefix = "MSv1_"; 
	private static string lastSaveMission = "MS_last";
	private static string saveVersionID = "b";

	bool hideMessageAfterLoad = false;

	public void  Awake ()
	{
	}

	public static bool HasSave()
	{
		if(IsCurrentMissionTutorial()) return false;
		return SaveWrapper.HasKey(prefix + Player.currentMission);
	}

	public IEnumerator Start()
	{
		yield return null;
		if(loadOnStart && SaveWrapper.HasKey(prefix + Player.currentMission) && !IsCurrentMissionTutorial()) 
		{
			StartCoroutine(LoadMission());
			// Deleting the save right away is harmless to the load, because StartCoroutine runs
			// LoadMission up to its first yield, which comes after every field is read.
			ClearSaveNow(); 
		}
		yield return null;
		blockSave = false;
		loadOnStart = false;
	}

	public void Update()
	{
		// Keeps the "your turn" message shown after a load until it disappears by itself or the
		// unit window opens, and hides it in the second case.
		if(hideMessageAfterLoad)
		{
			if(!Message.IsVisible())
				hideMessageAfterLoad = false;
			else
				if(UnitWindow.IsVisible())
				{
					Message.Hide();
					hideMessageAfterLoad = false;
				}
		}
	}

	public static void Victory()
	{
		blockSave = true;
		ClearSaveNow();
	}

	public static void ClearSaveNow()
	{
		if(SaveWrapper.HasKey(prefix + Player.currentMission))
		{
			SaveWrapper.DeleteKey(prefix + Player.currentMission);
			Player.RaiseChangesCounter();
		}
		// The last-save marker is removed only when it points to this mission.
		if(SaveWrapper.HasKey(lastSaveMission) && SaveWrapper.GetString(lastSaveMission) == Player.currentMission)
			SaveWrapper.DeleteKey(lastSaveMission);
	}

	public static void DeleteAllSaves()
	{
		for(int i = 0; i < MissionManager.data.Length; ++i)
		{
			if(SaveWrapper.HasKey (prefix + MissionManager.data[i].scene_name))
				SaveWrapper.DeleteKey(prefix + MissionManager.data[i].scene_name);
		}

		if(SaveWrapper.HasKey (lastSaveMission))
			SaveWrapper.DeleteKey(lastSaveMission);
	}

	public void RestartMission()
	{
		ClearSaveNow();
		AdsManager.ShowFullScreen();
		Application.LoadLevel(Player.currentMission);
	}

	public void LoadGame()
	{
		loadOnStart = true;
		Application.LoadLevel(Player.currentMission);
	}

	public void SaveGame()
	{
		SaveMission();
	}

	/// <summary>
	/// Splits on a multi-character delimiter: "0!^^!M!^^!s" gives ["0", "M", "s"], adjacent
	/// delimiters give empty strings, and an empty input gives one empty element.
	/// </summary>
	public static string[] Split(string str, string delim)
	{
		var Strings = new System.Collections.Generic.List<string>();
		int NextIndex = 0;
		int CurrentIndex = str.IndexOf(delim, NextIndex);
		
		while ( CurrentIndex >= 0 )
		{
			Strings.Add( str.Substring( NextIndex, CurrentIndex - NextIndex ) );
			NextIndex = CurrentIndex + delim.Length;
			CurrentIndex = str.IndexOf( delim,NextIndex);
		}
		Strings.Add(str.Substring( NextIndex ));
		return Strings.ToArray();
	}

	/// <summary>
	/// The result has the form "0!^^!mission!^^!save", and it is empty if either key is missing.
	/// </summary>
	public static string ExportMissionsToCloudSave()
	{
		if(!SaveWrapper.HasKey (lastSaveMission))
			return "";

		string mission = SaveWrapper.GetString(lastSaveMission);

		if(!SaveWrapper.HasKey(prefix + mission))
			return "";

		string saveStr = SaveWrapper.GetString(prefix + mission);

		string ret = "";
		ret += "0"+"!^^!";			// version
		ret += mission+"!^^!";
		ret += saveStr;

		return ret;
	}

	public static void ImportMissionsFromCloudSave(string ret)
	{
		if(ret.Length == 0)
			return;

		string[] strs = Split(ret, "!^^!");

		// Only the mission name and the save string are used, and the leading version field is not
		// checked.
		if(strs.Length < 3)
			return;

		string mission = strs[1];
		string save = strs[2];

		SaveWrapper.SetString(prefix + mission, save);
		SaveWrapper.SetString(lastSaveMission, mission);
	}

	public static bool IsCurrentMissionTutorial()
	{
		// A null, empty or "Tutorial" mission name, in any letter case, counts as a tutorial,
		// which is never saved or loaded.
		return Player.currentMission == null || Player.currentMission == "" || string.Equals(Player.currentMission, "Tutorial", System.StringComparison.OrdinalIgnoreCase);
	}

	public static void SaveMission()
	{
		if(blockSave)
			return;

		if(IsCurrentMissionTutorial())
			return;

		string saveStr = saveVersionID + "#";

		saveStr += Mission.GetSaveString() + "#";
		saveStr += Chest.GetSaveString() + "#";
		saveStr += Gate.GetSaveString() + "#";
		saveStr += Teleport.GetSaveString() + "#";

		Unit[] units = UnitManager.GetAllUnits();

		// Units are counted first so that the count can come before their strings, and both loops
		// use the same filter so that the count matches.
		int unitsCountPos = 0;
		for(int i = 0; i < units.Length; ++i)
			if(units[i] && units[i].IsAlive() && !units[i].simple)
			unitsCountPos++;

		saveStr += unitsCountPos + "#";

		for(int i = 0; i < units.Length; ++i)
		if(units[i] && units[i].IsAlive() && !units[i].simple)
			saveStr += units[i].GetSaveString() + "#";

		saveStr += Skirmish.GetSaveString() + "#";
		saveStr += (Skirmish.skirmish ? Skirmish.difficulty : Player.GetDifficulty()) + "#";

		SaveWrapper.SetString(prefix + Player.currentMission, saveStr);
		SaveWrapper.SetString(lastSaveMission, Player.currentMission);
		Player.RaiseChangesCounter();
	}

	public static int GetDifficultyFromSave(string id)
	{
		if(!SaveWrapper.HasKey(prefix + id))
			return -1;

		string saveStr = SaveWrapper.GetString(prefix + id);

		if(string.IsNullOrEmpty(saveStr)) return -1;

		string[] str = saveStr.Split(new char[] {'#'});
		if(str[0] != saveVersionID) return -1;
		// Layout: 0 is the version, 1 to 4 are the mission, chests, gates and teleports, 5 is the
		// count n, 6 to 5+n are the units, 6+n is skirmish and 7+n is difficulty. With 2 units,
		// difficulty is at index 9.
		int unitsCount = int.Parse(str[5]);
		if(str.Length > unitsCount+7 && str[unitsCount +7].Length > 0)
		{
			int dif = -1;
			// A value that fails to parse returns 0, because TryParse sets dif to 0 on failure.
			int.TryParse(str[unitsCount+7], out dif);
			return dif;
		}
		return -1;
	}

	public IEnumerator LoadMission()
	{
		Unit[] units;
		if(SaveWrapper.HasKey(prefix + Player.currentMission) && !IsCurrentMissionTutorial())
		{
			string saveStr = SaveWrapper.GetString(prefix + Player.currentMission);
			Debug.Log("Mission length: " + saveStr.Length + "  " + saveStr);

			if(!string.IsNullOrEmpty(saveStr))
			{
				string[] str = saveStr.Split(new char[] {'#'});
				if(str[0] == saveVersionID)
				{
					Mission.LoadFromString(str[1]);
					Chest.LoadFromString(str[2]);
					Gate.LoadFromString(str[3]);
					Teleport.LoadFromString(str[4]);

					// destroy all non-simple units
					units = (Unit[])FindObjectsOfType(typeof(Unit));
					// Only non-simple units are replaced, while simple units stay as the scene
					// created them.
					foreach(Unit u in units) if(!u.simple) Destroy(u.gameObject);

					int cnt = int.Parse(str[5]);
					int i = 0;
					for( ;i < cnt; i++)
						Unit.CreateUnitFromString(str[i+6]);
					// Reads the skirmish field at 6+cnt, and the difficulty field after it is not
					// read here.
					if(str.Length > i+6)
						Skirmish.LoadFromString(str[i+6]);

					Message.Show(Trl.GetFormat("tYourTurn", "" + (Mission.turn + 1)), 3);
					hideMessageAfterLoad = true;
					yield return null;
				}
			}
		}

		yield return null;

		// Runs whether or not a save was loaded: it refreshes the camera bounds and centres the
		// camera on the first player unit found.
		CameraMove.UpdateBoundaries();
		units = (Unit[])FindObjectsOfType(typeof(Unit));
		foreach(Unit u in units) if(u.party == eParty.player) 
			{
				CameraMove.LookAt(u.transform.position);
				break;
			}
	}
}
