/*
 * Keeps the player's progress in static fields, including race, current mission, encoded gems and
 * gold, scrolls, the tutorial flag and used free bonus items, and turns it to and from a JSON save
 * string. Init loads the local save once, and the getters and setters call it lazily. Setters
 * raise a change counter that sorts competing saves, and each store to disk records that counter
 * as saved. Cloud export and import send the same string, with an extra entry holding the
 * SaveLoadManager mission data.
 */
using UnityEngine;
using System.Collections.Generic;
using SELib;

[System.Serializable]
public class Player
{
	/// <summary>
	/// Guards Init so the clear-and-load runs once per session; ImportCloudSave resets it to force
	/// a reload.
	/// </summary>
	[System.NonSerialized] static bool initialized = false;
	
	/// <summary>
	/// Read and written only through GetGems and SetGems, which convert with getValue and setValue.
	/// </summary>
	[System.NonSerialized] static EncodedInt gems;
	[System.NonSerialized] public static int currentRace;
	
	[System.NonSerialized] static EncodedInt gold;
	
	[System.NonSerialized] static Scrolls scrolls; // scrolls that modify fight - set to traveler(after mission), diplomat (after skirmish), get removed after fight
	[System.NonSerialized] public static string currentMission = string.Empty;
	
	/// <summary>
	/// Stored as an int flag, 1 meaning finished and 0 not, because it is written to the save as a
	/// number.
	/// </summary>
	[System.NonSerialized] static int tutorialFinished = 0;
	/// <summary>
	/// Counts edits to the player state, starting at 1 after a clear. CompareSave orders saves with
	/// the same uid by this counter first.
	/// </summary>
	[System.NonSerialized] static int changesCounter = 1;
	/// <summary>
	/// The counter value at the last load or store. It starts at 0, so a freshly cleared state
	/// reports unsaved changes.
	/// </summary>
	[System.NonSerialized] static int savedChangesCounter = 0;
	/// <summary>
	/// A negative value means no override, so GetDifficulty falls back to the mission's stars.
	/// </summary>
	[System.NonSerialized] static int overwrittenDifficulty = -1;
	[System.NonSerialized] static List<int> usedFreeBonusItems = new List<int>();
	
	[System.NonSerialized] public static bool testEnableAllMissions = false;
	
	/// <summary>
	/// Set by ClearAllMembers from GenerateSaveUID for each new game. A value of 0 in a save marks
	/// an export made without any local save.
	/// </summary>
	[System.NonSerialized] public static uint saveUID = 0;
	
	[System.NonSerialized] public static string savePlayerName = "player";
	
	/// <summary>
	/// LoadFromString rejects any save whose "ver" differs from this value.
	/// </summary>
	[System.NonSerialized] public static int saveVersion = 5;
	[System.NonSerialized] public static int startGameSaveVersion = 0;
	[System.NonSerialized] public static string startGameAppVersion;
	[System.NonSerialized] public static string startGameDate;
	[System.NonSerialized] public static uint startGameCloudSaveUserID = 0;
	
	
	public static string GetSaveString()
	{
		return GetSaveString(false);
	}
	
	/// <summary>
	/// Builds the save with header fields first, then currencies, then the subsystems' own save
	/// objects and the bonus item array. Passing true writes uid 0 instead of saveUID.
	/// </summary>
	public static string GetSaveString(bool emptySaveUID)
	{
		int i;
		uint emptySaveUID_val = 0;
		
		JSONObject saveJSON = new JSONObject(JSONObject.Type.OBJECT);
		
		// Games started while logged out get the account id filled in at the first save after
		// login.
		if(startGameCloudSaveUserID == 0)
		{
			startGameCloudSaveUserID = CloudSave_UserSession.logged_account_id;
		}
		
		//1
		saveJSON.AddField("uid", emptySaveUID ? emptySaveUID_val : saveUID);
		saveJSON.AddField("startVer", startGameSaveVersion);
		saveJSON.AddField("startApp", startGameAppVersion);
		saveJSON.AddField("startDate", startGameDate);
		saveJSON.AddField("startUserID", startGameCloudSaveUserID);
		saveJSON.AddField("ver", saveVersion);
		saveJSON.AddField("app", GameConfig.GetApplicationVersion());
		saveJSON.AddField("userID", CloudSave_UserSession.logged_account_id);
		saveJSON.AddField("changesCounter", changesCounter);
		
		saveJSON.AddField("currentMission", currentMission);
		saveJSON.AddField("race", currentRace);
		saveJSON.AddField("gems", GetGems());
		saveJSON.AddField("gold", GetGold());
		
		//2
		saveJSON.AddField("upgrade", Upgrades.GetSave());
		saveJSON.AddField("missions", MissionManager.GetSave());
		saveJSON.AddField("scrolls", scrolls.GetSave());
		saveJSON.AddField("tutorial", tutorialFinished);
		
		saveJSON.AddField("colors", TeamColorManager.GetSave());
		
		//3
		JSONObject freeBonusItems = new JSONObject(JSONObject.Type.ARRAY);
		for(i = 0; i < usedFreeBonusItems.Count; i++)
		{
			freeBonusItems.Add(usedFreeBonusItems[i]);
		}
		saveJSON.AddField("usedFreeBonusItems", freeBonusItems);
		
		return saveJSON.Print();
	}
	
	/// <summary>
	/// Clears everything first, so any field absent from the string keeps its ClearAllMembers
	/// default.
	/// </summary>
	public static bool LoadFromString(string saveString)
	{
		ClearAllMembers();
		
		//1
		
		int i;
		int ver = 0;
		string app = null;
		uint userID = 0;
		
		JSONObject saveJSON = new JSONObject(saveString);
		saveJSON.GetField(ref saveUID, "uid");
		saveJSON.GetField(ref startGameSaveVersion, "startVer");
		saveJSON.GetField(ref startGameAppVersion, "startApp");
		saveJSON.GetField(ref startGameDate, "startDate");
		saveJSON.GetField(ref startGameCloudSaveUserID, "startUserID");
		
		saveJSON.GetField(ref ver, "ver");
		saveJSON.GetField(ref app, "app");
		saveJSON.GetField(ref userID, "userID");
		
		saveJSON.GetField(ref changesCounter, "changesCounter");
		
		// The header fields above are already read, but a version mismatch stops before any
		// gameplay data is loaded.
		if(ver != saveVersion)
		{
			D.Log("Wrong Save version =" + ver);
			return false;
		}

		int gems_loaded = 0;
		int gold_loaded = 0;
		saveJSON.GetField(ref currentRace, "race");
		saveJSON.GetField(ref gems_loaded, "gems"); 
		// The fromSave flag stops the load from counting as a change.
		SetGems(gems_loaded, true);
		saveJSON.GetField(ref gold_loaded, "gold"); 
		SetGold(gold_loaded, true);
		
		//2
		JSONObject jsonPart;
		Upgrades.LoadSave(saveJSON.GetField("upgrade"));
		MissionManager.LoadSave(saveJSON.GetField("missions"));
		
		scrolls.LoadSave(saveJSON.GetField("scrolls"));  
		
		saveJSON.GetField(ref tutorialFinished, "tutorial");
		
		TeamColorManager.LoadSave(saveJSON.GetField("colors"));
		
		//3
		jsonPart = saveJSON.GetField("usedFreeBonusItems");
		// A missing or empty array leaves the list as cleared.
		if(jsonPart && jsonPart.type == JSONObject.Type.ARRAY && jsonPart.Count > 0)
			for(i = 0; i < jsonPart.Count; i++)
			{
				usedFreeBonusItems.Add((int)jsonPart[i].i);
			}
	
		// Marks the loaded state as saved, so IsChangesCounterRaisedSinceSave returns false until
		// the next edit.
		savedChangesCounter = changesCounter;
		return true;
	}
	
	//compare only important elements
	public static CloudSave_GameInterface.CompareSaveResult CompareSave(string save1, string save2)
	{
		
		uint uid1 = 0;
		int gold1 = 0, gems1 = 0, stars1 = 0, upgrades1 = 0;
		int changesCounter1 = 0;
		//get save1 variables from file
		
		JSONObject saveJSON = new JSONObject(save1);
		
		saveJSON.GetField(ref uid1, "uid");
		
		saveJSON.GetField(ref gems1, "gems");
		
		saveJSON.GetField(ref gold1, "gold");
		
		stars1 = MissionManager.GetStarsFromSave(saveJSON.GetField("missions"));
		
		upgrades1 = Upgrades.GetNumOfUpgradesWithoutStartValInSave(saveJSON.GetField("upgrade"));
		
		// A save without a counter gets -1, so any save that has one ranks ahead of it.
		if(saveJSON.GetField("changesCounter"))
			saveJSON.GetField(ref changesCounter1, "changesCounter");
		else
			changesCounter1 = -1;
		
		
		uint uid2 = 0;
		int gold2 = 0, gems2 = 0, stars2 = 0, upgrades2 = 0;
		int changesCounter2 = 0;
		
		//get save2 variables from file
		
		JSONObject saveJSON2 = new JSONObject(save2);
		saveJSON2.GetField(ref uid2, "uid");
		
		saveJSON2.GetField(ref gems2, "gems");
		
		saveJSON2.GetField(ref gold2, "gold");
	
		stars2 = MissionManager.GetStarsFromSave(saveJSON2.GetField("missions"));
		
		upgrades2 = Upgrades.GetNumOfUpgradesWithoutStartValInSave(saveJSON2.GetField("upgrade"));
		
		if(saveJSON2.GetField("changesCounter"))
			saveJSON2.GetField(ref changesCounter2, "changesCounter");
		else
			changesCounter2 = -1;
		
		// For the same game, the tie-breakers run in order: change counter, stars, upgrades, gems,
		// then gold. For example, counters 7 and 5 give LOCAL_IS_AHEAD_CLOUD without looking at
		// stars. A uid of 0, as written by ExportCloudSave when no save exists, always loses to a
		// real uid.
		if(uid1 == uid2)
			if(changesCounter1 > changesCounter2) 
				return CloudSave_GameInterface.CompareSaveResult.LOCAL_IS_AHEAD_CLOUD;
			else if(changesCounter1 < changesCounter2) 
				return CloudSave_GameInterface.CompareSaveResult.LOCAL_IS_BEHIND_CLOUD;
			else if(stars1 > stars2) 
				return CloudSave_GameInterface.CompareSaveResult.LOCAL_IS_AHEAD_CLOUD;
			else if(stars1 < stars2) 
				return CloudSave_GameInterface.CompareSaveResult.LOCAL_IS_BEHIND_CLOUD;
			else if(upgrades1 > upgrades2) 
				return CloudSave_GameInterface.CompareSaveResult.LOCAL_IS_AHEAD_CLOUD;
			else if(upgrades1 < upgrades2) 
				return CloudSave_GameInterface.CompareSaveResult.LOCAL_IS_BEHIND_CLOUD;
			else if(gems1 > gems2) 
				return CloudSave_GameInterface.CompareSaveResult.LOCAL_IS_AHEAD_CLOUD;
			else if(gems1 < gems2) 
				return CloudSave_GameInterface.CompareSaveResult.LOCAL_IS_BEHIND_CLOUD;
			else if(gold1 > gold2) 
				return CloudSave_GameInterface.CompareSaveResult.LOCAL_IS_AHEAD_CLOUD;
			else if(gold1 < gold2) 
				return CloudSave_GameInterface.CompareSaveResult.LOCAL_IS_BEHIND_CLOUD;
			else 
				return CloudSave_GameInterface.CompareSaveResult.NO_MISIGHTFUL_DIFFRENCE;
		else if(uid1 == 0)
			return CloudSave_GameInterface.CompareSaveResult.LOCAL_IS_AHEAD_CLOUD;
		else if(uid2 == 0)
			return CloudSave_GameInterface.CompareSaveResult.LOCAL_IS_BEHIND_CLOUD;
		else    
			return CloudSave_GameInterface.CompareSaveResult.DIFFERENT_USERS; //probably never happen, because we always clean local save when change usesr etc. 
	}
	
	/// <summary>
	/// The four labels line up, line for line, with the four values from GetSavePreview.
	/// </summary>
	public static string GetSavePreviewLabels()
	{
			return 
			    Trl.Get("tCloudLabelMissions")  + "\n" +
			    Trl.Get("tCloudLabelUpgrades") + "\n" +
			    Trl.Get("tCloudLabelGems") + "\n" + 
			    Trl.Get("tCloudLabelGold");
	}
	/// <summary>
	/// Reads the same fields CompareSave weighs, without loading them into the player state.
	/// </summary>
	public static string GetSavePreview(string save)
	{
		//get variables from file
		
		int gold = 0, gems = 0, stars = 0, upgrades = 0;
		JSONObject saveJSON = new JSONObject(save);
		
		saveJSON.GetField(ref gems, "gems");
		
		saveJSON.GetField(ref gold, "gold");
		
		stars = MissionManager.GetStarsFromSave(saveJSON.GetField("missions"));
		
		upgrades = Upgrades.GetNumOfUpgradesWithoutStartValInSave(saveJSON.GetField("upgrade"));
		
		return 
			    stars.ToString() + "\n" +
			    upgrades.ToString() + "\n" +
			    gems.ToString() + "\n" + 
			    gold.ToString();
	}
	
	
	public static uint GetSaveCloudUserId()
	{
		return HaveGameSave() ? GetSaveCloudUserId(LoadGameSave()) : 0;
	}

	/// <summary>
	/// Returns the account that started the game ("startUserID"), not the account that last saved
	/// it.
	/// </summary>
	public static uint GetSaveCloudUserId(string playerSave)
	{
		JSONObject saveJSON = new JSONObject(playerSave);
		
		uint userRef = 0;
		saveJSON.GetField(ref userRef, "startUserID");

		return userRef;
	}
	
	public static bool HaveGameSave()
	{
		return SaveWrapper.HasKey(savePlayerName);
	}

	public static string LoadGameSave()
	{
		return SaveWrapper.GetString(savePlayerName);
	}

	/// <summary>
	/// Writes and flushes the string, then marks the in-memory counter as saved, even when the
	/// string came from elsewhere, as in ImportCloudSave.
	/// </summary>
	public static void StoreGameSave(string gameSave)
	{
		SaveWrapper.SetString(savePlayerName, gameSave);
		SaveWrapper.Save();
		
		savedChangesCounter = changesCounter;
	}
	
	/// <summary>
	/// Removes both the player key and every SaveLoadManager save, and resets the cloud send timer.
	/// It only notifies the cloud of the deletion when asked.
	/// </summary>
	protected static void DeleteGameSave(bool deleteOnCloud)
	{
		SaveWrapper.DeleteKey(savePlayerName);
		SaveLoadManager.DeleteAllSaves();
		SaveWrapper.Save();

		CloudSave_Controller.ResetLastSendTime();
		if(deleteOnCloud)
			CloudSave_Controller.Instance.TrySendDeletedSave();
	}
		
	/// <summary>
	/// Init runs first, so a save never writes an uninitialised state over the stored one.
	/// </summary>
	public static void SaveToDisk()
	{
		Init();
		StoreGameSave(GetSaveString());
	}
	
	/// <summary>
	/// Resetting the send time lets TrySendChangedLocalSave push the new save at once.
	/// </summary>
	public static void SaveImmediatelyAfterImportantChange()
	{
		SaveToDisk();
		CloudSave_Controller.ResetLastSendTime();
		CloudSave_Controller.Instance.TrySendChangedLocalSave();
	}
	
	public static uint GenerateSaveUID()
	{
		// The sum of the random value, second/60 and millisecond/1000 lies between 0 and about
		// 2.98. Scaled by 10,000,000 with 1 added, this gives roughly 1 to 29,823,000. The result
		// is never 0, which CompareSave reserves for empty saves.
		return (uint)( 1 + (Random.Range(0f,1f) +System.DateTime.Now.Second/60f + System.DateTime.Now.Millisecond/1000f)*10000000);
	}

	public static void ClearSave(bool deleteOnCloud)
	{		
		// Running Init before the clear means its own clear-and-load cannot happen afterwards and
		// bring back the state that was just cleared.
		Init(); // init before clear
		ClearAllMembers();
		DeleteGameSave(deleteOnCloud);
	}
	
	public static void DeleteSaveOnRegisterNewCloudAccount()
	{
		ClearSave(false);
	}
	
	public static bool LoadFromDisk()
	{
		if(!HaveGameSave()) return false;

		string gameSave = LoadGameSave();
		// An empty stored string counts as no save.
		if(gameSave.Length == 0) return false;

		return LoadFromString(gameSave);
	}
	
	public static string ExportCloudSave()
	{
		string save = string.Empty;
		if(HaveGameSave())
		{
			save = LoadGameSave();
			// Re-saving the in-memory state through GetSaveString fills in startUserID from the
			// logged-in account before export.
			if(GetSaveCloudUserId(save) == 0) // this is "buffer" to just update saveUID if the save is new then export save when was 0 and we didn't return 0 previouly
			{
				SaveToDisk();
				save = LoadGameSave();
			}
			

			string savedMissionString = SaveLoadManager.ExportMissionsToCloudSave();
			// Mission data goes in only when SaveLoadManager has something to export.
			if(savedMissionString.Length > 0)
			{
				JSONObject saveJSON = new JSONObject(save);
				saveJSON.AddField("SaveLoadManager", savedMissionString);
				save = saveJSON.Print();
			}
		}
		else
		{
			// With no local save, Init gives a cleared state, and uid 0 makes CompareSave treat
			// the other side as ahead.
			Init();
			save = GetSaveString(true);
		}
		return save;
	}
	
	public static void ImportCloudSave(string save)
	{
		JSONObject saveJSON = new JSONObject(save);
		
		string savedMissionString = string.Empty;
		uint userID = 0;
		saveJSON.GetField(ref savedMissionString, "SaveLoadManager");
		saveJSON.GetField(ref userID, "startUserID");
		
		// SaveLoadManager data is dropped only when both start accounts are known and they differ.
		if(userID != 0 && startGameCloudSaveUserID != 0 && userID != startGameCloudSaveUserID)
			SaveLoadManager.DeleteAllSaves();
		
		SaveLoadManager.ImportMissionsFromCloudSave(savedMissionString);
		
		// The whole cloud string, including its "SaveLoadManager" entry, becomes the local save.
		StoreGameSave(save);	
		
		// If the game was not yet initialised, the next Init reads this save anyway. Otherwise the
		// flag is reset so the imported data replaces the live state.
		if(initialized)
		{
			initialized = false;
			Init();
		}
	}

	public static void Init() 
	{
		if (initialized) return;

		// The flag is set before loading, so the Init calls made inside setters such as
		// RaiseChangesCounter return at once instead of recursing.
		initialized = true;
		
		AntiCheat.Initialize();

		Debug.Log("Player.Init");
		ClearAllMembers();
		LoadFromDisk();
		
	}

	/// <summary>
	/// Resets all player state, including the Upgrades, MissionManager and TeamColorManager
	/// subsystems. It also stamps a fresh identity: a new uid, the current save and app versions,
	/// the date in sortable "s" format, and the logged-in account.
	/// </summary>
	public static void ClearAllMembers() 
	{	
		currentMission = string.Empty;

		currentRace = 0;

		gems = 1;
		scrolls = new Scrolls();
		gold = 0;
		tutorialFinished = 0;
		
		changesCounter = 1;
		savedChangesCounter = 0;
		
		Upgrades.ClearAllMembers();
		MissionManager.ClearAllMembers();
		TeamColorManager.ClearAllMembers();
		usedFreeBonusItems.Clear();
		
		saveUID = GenerateSaveUID();
		startGameSaveVersion = saveVersion;
		startGameAppVersion = GameConfig.GetApplicationVersion();
		startGameDate = System.DateTime.Now.ToString("s");
		startGameCloudSaveUserID = CloudSave_UserSession.logged_account_id;
	}

	public static bool HasRemovedAds() 
	{
		Init();
		return GetUpgrade(eUpgrade.removeAds) > 0;
	}
	
	//------------
	// UNITS
	//------
		

	public static int GetUnitsCount(eUpgrade u)
	{
		Init();
		return Upgrades.GetParam((int)u).GetUnitsCount();
	}
	

	public static void AddUnitsCount(eUpgrade u, int amount)
	{
		Init();
		UParam up = Upgrades.GetParam((int)u);
		up.SetUnitsCount(
			up.GetUnitsCount() + amount
		);
	}
	
	
	/// <summary>
	/// The race sentinel num maps to human. Any other int prints as the enum's name, or as a number
	/// if it has none.
	/// </summary>
	public static string GetCurrentRacePrefix()
	{
		eRace er = (eRace)currentRace;
		if(er == eRace.num) er = eRace.human;
		return er.ToString();
	}

	/// <summary>
	/// Unlike AddGold, this writes to disk at once.
	/// </summary>
	public static void AddGems(int a)
	{
		SetGems(GetGems() + a);
		SaveToDisk();
	}
	
	public static void SetGems(int a)
	{
		SetGems(a, false);
	}

	/// <summary>
	/// SetGems and SetGold share this pattern: loads pass fromSave true so the change counter stays
	/// unchanged.
	/// </summary>
	public static void SetGems(int a, bool fromSave)
	{
		gems.setValue(a);
		if(!fromSave) RaiseChangesCounter();
	}

	public static int GetGems()
	{
		return gems.getValue();
	}

	public static void SetCurrentMission(string m) 
	{
		currentMission = m;
		RaiseChangesCounter();
	}

	public static void SetCurrentRace(eRace r) 
	{
		currentRace = (int)r;
		RaiseChangesCounter();
	}

	//changes current difficulty always (if <0 then nothing)
	public static void OverwriteDifficulty(int diff)
	{
		overwrittenDifficulty = diff;
	}

	public static int GetDifficulty()
	{
		Init();
		// Any override of 0 or more takes the place of the star-based value.
		if(overwrittenDifficulty < 0)
			return GetDifficultyWithoutOverwrite();
		else
			return overwrittenDifficulty;
	}
	
	
	public static int GetDifficultyWithoutOverwrite()
	{
		Init();
		// Stars are capped at 2. For example, 3 stars gives difficulty 2 and 1 star gives
		// difficulty 1.
		return Mathf.Min(MissionManager.GetStars(currentMission), 2);
	}

	public static void SetDifficulty(int a)
	{
		Init();
		MissionManager.SetStars(currentMission, a);
		RaiseChangesCounter();
	}
	
	public static void RaiseChangesCounter()
	{
		Init();
		changesCounter++;
	}
	
	public static bool IsChangesCounterRaisedSinceSave()
	{
		return savedChangesCounter != changesCounter;
	}

	//-----------------
	//UPGRADES
	//----------------
	
	public static int GetUpgrade(eUpgrade a) 
	{
		Init();
		UParam u = Upgrades.GetParam((int)a);
		// A missing parameter yields 0 instead of a value.
		return u ? u.GetVal() : 0;
	}
	
	public static void AddUpgrade(eUpgrade a)
	{
		Upgrades.GetParam((int)a).AddVal(1);
		if(a == eUpgrade.removeAds)
			AdsManager.UpdateRemovedAds();
			
		SaveToDisk();
	}

	public static int UpgradePrice(int a) 
	{
		return Upgrades.GetParam(a).UpgradePriceGem();
	}
	
	public static bool CanUpgrade(eUpgrade a) 
	{
		return Upgrades.GetParam((int)a).CanUpgrade();
	}
 
	public static void ClearAllUpgrades()
	{
		Upgrades.ClearAll();
		SaveToDisk();
	}

	//-----------------
	//MISSIONS
	//-----------------
	
	public static bool HasMission(string a) 
	{
		Init();
		return (MissionManager.GetStars(a) > 0);
	}
	
	/// <summary>
	/// Campaign wins outside the tutorial can add a star and keep the mission's scrolls, minus
	/// negative ones. Skirmish wins keep the scrolls but never add a star. Tutorial wins change
	/// nothing, but all three cases save.
	/// </summary>
	public static void Victory(bool addStar)
	{
		if(!Skirmish.skirmish)
		{
			if(!Tutorial.tutorial)
			{
				if(addStar)
					MissionManager.AddStar(currentMission);
				
				scrolls.CopyScrollsFrom(Mission.GetScrolls());
				scrolls.RemoveNegativeScrolls();

				RaiseChangesCounter();
			}
		}
		else
		{
			scrolls.CopyScrollsFrom(Mission.GetScrolls());
			scrolls.RemoveNegativeScrolls();
			
			RaiseChangesCounter();
		}
		
		SaveToDisk();
	}

	public static int GetTeamSize()
	{
        // A non-zero race always gets 9. Race 0 gets 6 plus the team size upgrade, so upgrade
        // level 2 gives 8.
        return currentRace != 0 ? 9 : Upgrades.GetParam((int)eUpgrade.human_TeamSize).GetVal()+6;
	}
	
	public static Scrolls GetScrolls()
	{
		Init();
		return scrolls;
	}
	
	/// <summary>
	/// Only raises the change counter and does not save. AddExtraGoldReward adds the save.
	/// </summary>
	public static void AddGold(int g)
	{
		SetGold(GetGold() + g);
	}
	
	public static void SetGold(int g)
	{
		SetGold(g, false);
	}
	
	public static void SetGold(int g, bool fromSave)
	{
		gold.setValue(g);
		if(!fromSave) RaiseChangesCounter();
	}
	
	public static int GetGold()
	{
		return gold.getValue();
	}
	
	public static void AddExtraGoldReward(int g)
	{
		Init();
		AddGold(g);
		SaveToDisk();
	}
	
	public static bool HaveUsedFreeBonusItem(int id)
	{
		int i;
		for(i = 0; i < usedFreeBonusItems.Count; i++)
		{
			if(usedFreeBonusItems[i] == id)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// No duplicate check is made; HaveUsedFreeBonusItem only looks for a match.
	/// </summary>
	public static void SetUsedFreeBonusItem(int id)
	{
		usedFreeBonusItems.Add(id);
		RaiseChangesCounter();
	}
	
	public static void SetTutorialFinished(bool f)
	{
		Init();
		tutorialFinished = f ? 1 : 0;
		RaiseChangesCounter();
	}
	
	public static bool IsTutorialFinished()
	{
		Init();
		return (tutorialFinished > 0);
	}

	public static bool HasBaseForCurrentRace()
	{
		Init();
		// Races are matched by their int values 1 to 3. Any other value falls through to the human
		// first mission.
		switch(currentRace)
		{
			case 1: // eRace.greenskin:
				return HasMission(MissionManager.instance.greenskinFirstMission);
			case 2: // eRace.elf:
				return HasMission(MissionManager.instance.elfFirstMission);
			case 3: // eRace.dwarf:
				return HasMission(MissionManager.instance.dwarfFirstMission);
		}
		return HasMission(MissionManager.instance.humanFirstMission);
	}

	public static bool HasOtherRace()
	{
		Init();
		int i;
		// Starts at 1, so index 0 is skipped, and stops before the num sentinel.
		for(i = 1; i < (int)eRace.num; i++)
		{
			if(HasRaceUnlocked((eRace)i))
				return true;
		}
		return false;
	}

	public static bool HasRaceUnlocked(eRace r)
	{
		Init();
		switch(r)
		{
			case eRace.greenskin:
				return Upgrades.Has((int)eUpgrade.greenskin_Race);
			case eRace.elf:
				return Upgrades.Has((int)eUpgrade.elf_Race);
			case eRace.dwarf:
				return Upgrades.Has((int)eUpgrade.dwarf_Race);
		}
		return false;
	}

	public static string GetBaseSceneName()
	{
		Init();
		// Without the tutorial, both scene choosers send the player to the main menu. For race 0
		// without the first human mission, this one goes to the human map, while
		// GetBaseSceneNameFromMap goes back to the main menu.
		if(tutorialFinished < 1)
			return LoadingLevel.levelMainMenu;
		
		if(currentRace == 0 && !HasMission(MissionManager.instance.humanFirstMission))
			return LoadingLevel.levelHumanMap;
	
		return LoadingLevel.levelBase;
	}
	
	public static string GetBaseSceneNameFromMap()
	{
		Init();
		if(tutorialFinished < 1)
			return LoadingLevel.levelMainMenu;
		
		if(currentRace == 0 && !HasMission(MissionManager.instance.humanFirstMission))
			return LoadingLevel.levelMainMenu;
		
		return LoadingLevel.levelBase;
	}
	
	public static string GemsText(int i)
	{
		// Counts 0 to 4 use a key built per count, for example 3 builds "t3Gems". Other counts,
		// including negatives, print the number followed by the generic gems label.
		if(i >= 0 && i < 5)
			return " " + Trl.Get("t" + i +"Gems");
		else
			return " " + i + " " + Trl.Get("tGems");
	}
}
