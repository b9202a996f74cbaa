/*
 * Tests how settings and player progress behave across a fresh engine start. Each test drives the
 * engine through `EngineHost` and `BattleLevel` and checks the results: custom key bindings, mouse
 * and UI click-versus-drag handling, translation keys, encrypted save and load, and mission stars.
 * Many tests restart with the same temporary data directory to act as a new run that reads back
 * what the last one saved. The engine state is static and shared, so the assembly attribute turns
 * off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SettingsTests
{
	[Fact]
	public void ACustomKeyIsSavedAndEndsTheTurnAfterAFreshStart()
	{
		// A fresh temporary directory keeps this test's saved prefs apart from other tests, and
		// passing it to `Load` below makes the reload read the saved binding.
		string data = Directory.CreateTempSubdirectory("game").FullName;
		EngineHost.FreshStart(data);
		KeyboardShortcuts.SetCustomShortcutKey(KbdShortcut.EndTurn, KeyCode.E);
		KeyboardShortcuts.SaveCustomChanges();

		BattleLevel.Load(data);
		Assert.Equal(KeyCode.E, KeyboardShortcuts.GetKeyCode(KbdShortcut.EndTurn));
		// Space is the default end-turn key, so once the turn has started Space must do nothing
		// and only E may end it.
		BattleLevel.ClickUI(BattleLevel.startTurnButton);
		Assert.Equal(1, Mission.turn);
		EngineHost.PressKey(KeyCode.Space);
		Assert.True(BattleLevel.endTurnButton.activeSelf);
		EngineHost.PressKey(KeyCode.E);
		Assert.False(BattleLevel.endTurnButton.activeSelf);
		// Gives the engine up to 60 steps to reach the next turn's window.
		Assert.True(EngineHost.RunUntil(() => BattleLevel.fight.newTurnWindow.activeSelf, 60));
	}

	/// <summary>
	/// With no directory given, `??` makes a new temp one. The returned path lets a later
	/// `Start(data)` act as a new run over the same save.
	/// </summary>
	public static string Start(string data = null)
	{
		data = data ?? Directory.CreateTempSubdirectory("game").FullName;
		EngineHost.FreshStart(data);
		EngineHost.RegisterLevel("Start", () => BattleLevel.Obj("Start").AddComponent<LoadPlayerPrefab>());
		EngineHost.LoadLevel("Start");
		return data;
	}

	[Fact]
	public void AReboundKeyLeavesTheShortcutThatHadIt()
	{
		BattleLevel.Load();
		// Space belonged to EndTurn. Binding it to Back clears EndTurn to `KeyCode.None`, so Space
		// no longer ends the turn.
		KeyboardShortcuts.SetCustomShortcutKey(KbdShortcut.Back, KeyCode.Space);
		Assert.Equal(KeyCode.None, KeyboardShortcuts.GetKeyCode(KbdShortcut.EndTurn));
		Assert.Equal(KeyCode.Space, MUI_Input.backKeyCode);
		BattleLevel.ClickUI(BattleLevel.startTurnButton);
		EngineHost.PressKey(KeyCode.Space);
		Assert.True(BattleLevel.endTurnButton.activeSelf);
	}

	/// <summary>
	/// Presses at the first point, moves through each later point with a step after each, moves to
	/// the last point again and releases. At least one point is required, because `at[0]` is read
	/// first.
	/// </summary>
	static void Drag(Camera c, params Vector3[] at)
	{
		EngineHost.MouseMove(c.WorldToScreenPoint(at[0]));
		EngineHost.MouseDown();
		EngineHost.Step();
		for (int i = 1; i < at.Length; i++) { EngineHost.MouseMove(c.WorldToScreenPoint(at[i])); EngineHost.Step(); }
		EngineHost.MouseMove(c.WorldToScreenPoint(at[at.Length - 1]));
		EngineHost.MouseUp();
		EngineHost.Step();
	}

	/// <summary>
	/// Set by `LoadWithHouse` and read by the tests. Sharing it relies on tests not running in
	/// parallel.
	/// </summary>
	static GameObject house;

	static void LoadWithHouse()
	{
		BattleLevel.Load(null, () =>
		{
			BattleLevel.Build();
			// The house is wired to the "EndTurn" message, so whether a click reached it shows as
			// the end-turn button going inactive.
			house = BattleLevel.Button("Guild", null, Vector3.zero, BattleLevel.fight.gameObject, "EndTurn");
			house.transform.position = Map.Cube2World(new Vector3(8, 8, -16)) + Vector3.up * 2;
			house.AddComponent<ClickableObject>();
			house.AddComponent<AddRemoveLayer>();
		});
		BattleLevel.ClickUI(BattleLevel.startTurnButton);
	}

	[Fact]
	public void AClickOnAHouseReachesItsClickButADragDoesNot()
	{
		LoadWithHouse();
		Vector3 p = house.transform.position;
		// Pressing on the house, moving 20 units right and coming back makes the release land on
		// the house while `MUI_Input.drag` is set, so the turn must not end.
		Drag(Camera.main, p, p + Vector3.right * 20, p);
		Assert.True(MUI_Input.drag && MUI_Input.hitObjectUp == house);
		Assert.True(BattleLevel.endTurnButton.activeSelf);
		EngineHost.ClickWorld(house.transform.position);
		Assert.False(BattleLevel.endTurnButton.activeSelf);
	}

	[Fact]
	public void AUIButtonClicksOnlyWhenPressedAndReleasedOnItWithoutADrag()
	{
		LoadWithHouse();
		Camera c = BattleLevel.uiCamera;
		Vector3 b = BattleLevel.endTurnButton.transform.position, off = b + Vector3.up * 3;
		// Three gestures that must not click: press off and release on the button, press on and
		// release off, and press on, leave and return.
		Drag(c, off, b);
		Drag(c, b, off);
		Drag(c, b, off, b);
		Assert.True(BattleLevel.endTurnButton.activeSelf);
		EngineHost.ClickWorld(b, c);
		Assert.False(BattleLevel.endTurnButton.activeSelf);
	}

	[Fact]
	public void TrlHasEnglishTextForEveryKeyTheCodeNames()
	{
		EngineHost.FreshStart();
		string d = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(d, "src"))) d = Path.GetDirectoryName(d);
		// Collects quoted literals of at least three characters: a lowercase `t`, then an
		// uppercase letter or digit, ending in a letter or digit. For example "tYourTurn" matches,
		// but "t" and "tx" do not.
		var keys = Directory.GetFiles(Path.Combine(d, "src"), "*.cs").SelectMany(f => Regex.Matches(File.ReadAllText(f), "\"(t[A-Z0-9]\\w*[A-Za-z0-9])\"")).Select(m => m.Groups[1].Value).Distinct().ToList();
		Assert.True(keys.Count > 100);
		// `Trl.Get` giving back the key itself means the key has no text.
		Assert.All(keys, k => Assert.NotEqual(k, Trl.Get(k)));
		Assert.Equal("Your turn 3", Trl.GetFormat("tYourTurn", 3));
		// A string that is not a key is used as the format itself.
		Assert.Equal("Gold: 5", Trl.GetFormat("Gold: {0}", 5));
		Assert.False(Trl.Has("tNoSuchKey"));
		Assert.Equal("Space", KeyboardShortcuts.GetKeyName(KbdShortcut.EndTurn));
	}

	[Fact]
	public void PlayerProgressIsSavedEncryptedAndLoadedInANewRun()
	{
		string data = Start();
		string m = MissionManager.instance.humanFirstMission;
		Player.AddGems(4);
		Player.SetGold(250);
		Player.AddUnitsCount(eUpgrade.human_Militia, 2);
		Player.GetScrolls().AddScroll(eScroll.storm, 1);
		Mission.GetScrolls().AddScroll(eScroll.storm, -1);
		Mission.GetScrolls().AddScroll(eScroll.rage, -1);
		Mission.GetScrolls().AddScroll(eScroll.fireRain, 2);
		Player.SetCurrentMission(m);
		Player.Victory(true);
		TeamColorManager.ChangeColor(0, Color.red, Color.green, new Color(0, 0, 1), 3);
		// Waits up to 5 steps for the pending changes to be written to `PlayerPrefs.txt`.
		Assert.True(EngineHost.RunUntil(() => !Player.IsChangesCounterRaisedSinceSave(), 5));
		string file = File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")), save = Player.GetSaveString();
		Assert.DoesNotContain(m, file);
		// Neither the mission name nor a scroll name may appear as plain text in the file or the
		// save string.
		Assert.DoesNotContain("storm", save + file);

		Start(data);
		Assert.Equal(250, Player.GetGold());
		Assert.Equal(5, Player.GetGems());
		Assert.Equal(3, Player.GetUnitsCount(eUpgrade.human_Militia));
		Scrolls s = Player.GetScrolls();
		// Storm is 1 − 1 = 0. Rage, only ever lowered, is expected at 0 rather than −1.
		Assert.Equal(new[] { 2, 0, 0 }, new[] { s.GetScrollAmount(eScroll.fireRain), s.GetScrollAmount(eScroll.storm), s.GetScrollAmount(eScroll.rage) });
		// Loading adds to the held amounts: fireRain 2 + 1 = 3.
		s.LoadSave(new JSONObject("{\"aSD\":[{\"e\":\"boilFire\",\"v\":3},{\"e\":\"fireRain\",\"v\":1}]}"));
		Assert.Equal(3, s.GetScrollAmount(eScroll.fireRain));
		Assert.True(Player.HasMission(m));
		FlagSetup f = TeamColorManager.GetColors(0);
		Assert.True(f.textureNum == 3 && f.color1.r == 1 && f.color2.g == 1 && f.color3.b == 1 && f.color1.g == 0);

		// A save one version older is rejected. After storing it and restarting, gold is back to 0
		// and the mission is gone.
		string bad = save.Replace("\"ver\":" + Player.saveVersion, "\"ver\":" + (Player.saveVersion - 1));
		Assert.False(Player.LoadFromString(bad));
		Player.StoreGameSave(bad);
		Start(data);
		Assert.Equal(0, Player.GetGold());
		Assert.False(Player.HasMission(m));
	}

	[Fact]
	public void MissionStarsStayWithinThreeAndSetTheDifficulty()
	{
		Start();
		string m1 = MissionManager.data[1].scene_name, m2 = MissionManager.data[2].scene_name;
		Player.SetCurrentMission(m1);
		Assert.Equal(0, Player.GetDifficulty());
		// Four victories give 3 stars, not 4.
		for (int i = 0; i < 4; i++) Player.Victory(true);
		Assert.Equal(3, MissionManager.GetStars(m1));
		Assert.Equal(2, Player.GetDifficulty());
		MissionManager.SetStars(m2, -1);
		Assert.False(Player.HasMission(m2));
		MissionManager.AddStar(m2);
		// Totals are 3 for m1 plus 1 for m2 after the −1 reset.
		Assert.Equal(4, MissionManager.GetAllStars());
		Assert.Equal(4, MissionManager.GetStarsFromSave(new JSONObject(Player.GetSaveString()).GetField("missions")));
	}
}
