/*
 * Drives the menu, base, map and mission levels that MenuLevels builds, along with saving, cloud
 * saves, ads, daily rewards, the testing helper and unit lookup, on an engine host rooted in a
 * temporary directory. Start picks a new directory, while Run restarts the host on the current
 * one. A test can therefore call Run to relaunch the game and read back what the previous run
 * wrote. Extras passed to Start run inside every level build, so their closures capture the
 * objects the assertions inspect. Timing is driven in game time through RunFor, Step and Arrives.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using R = CloudSave_GameInterface.CompareSaveResult;

public class MenuTests
{
	const string Menu = LoadingLevel.levelMainMenu, Base = LoadingLevel.levelBase;
	/// <summary>
	/// The save directory shared by Start and every later Run in the same test.
	/// </summary>
	static string dir;

	static void Start(Action extra = null)
	{
		dir = Directory.CreateTempSubdirectory("game").FullName;
		Run(extra);
	}

	// a new run of the game on the same disk
	static void Run(Action extra = null)
	{
		EngineHost.FreshStart(dir);
		MenuLevels.extra = extra;
		MenuLevels.Register();
	}

	static string Level { get { return Application.loadedLevelName; } }

	/// <summary>
	/// Waits up to the given game seconds, two by default, for the named level to become current.
	/// </summary>
	static bool Arrives(string level, float seconds = 2)
	{
		return EngineHost.RunUntil(() => Level == level, seconds);
	}

	// the device's sensors (the host has no call for them)
	static void Device(string name, object value)
	{
		typeof(Input).GetProperty(name).SetValue(null, value);
	}

	/// <summary>
	/// The hit object is read between mouse down and up, while the press is still held.
	/// </summary>
	static GameObject Press(Vector3 world)
	{
		EngineHost.MouseMove(Camera.main.WorldToScreenPoint(world));
		EngineHost.MouseDown();
		EngineHost.Step();
		GameObject hit = MUI_Input.hitObject;
		EngineHost.MouseUp();
		EngineHost.Step();
		return hit;
	}

	[Fact]
	public void ProgressIsAutosavedAfterAChangeAndLoadedInTheNextRun()
	{
		Start();
		MenuLevels.Load(Base);
		// Three gems are added, yet four are expected after reloading, so a new player already
		// holds one.
		Player.AddGems(3);
		Player.AddUpgrade(eUpgrade.human_MagesGuild);
		Player.SetGold(250);
		Player.SetCurrentRace(eRace.elf);
		MissionManager.AddStar("Mission_01");
		Player.GetScrolls().AddScroll(eScroll.fireRain, 2);
		Player.SetTutorialFinished(true);
		TeamColorManager.ChangeColor(0, Color.red, Color.green, Color.white, 2);
		// 1.5 seconds after the changes the counter is still raised; one more second clears it,
		// which means the autosave has run.
		EngineHost.RunFor(1.5f);
		Assert.True(Player.IsChangesCounterRaisedSinceSave());
		EngineHost.RunFor(1);
		Assert.False(Player.IsChangesCounterRaisedSinceSave());

		Run();
		MenuLevels.Load(Menu);
		// Gold 250, gems 4, elf as race 2, one guild upgrade, one star, two fire rain scrolls,
		// texture 2.
		Assert.Equal(new[] { 250, 4, 2, 1, 1, 2, 2 }, new[] { Player.GetGold(), Player.GetGems(), Player.currentRace,
			Player.GetUpgrade(eUpgrade.human_MagesGuild), MissionManager.GetStars("Mission_01"),
			Player.GetScrolls().GetScrollAmount(eScroll.fireRain), TeamColorManager.GetColors(0).textureNum });
		Assert.True(Player.IsTutorialFinished());
		Assert.Equal(Color.red, TeamColorManager.GetColors(0).color1);
	}

	[Fact]
	public void CloudExportImportAndCompareOfTwoSaves()
	{
		Start();
		Player.Init();
		Player.SetGold(100);
		Player.SaveToDisk();
		string a = Player.ExportCloudSave();
		Player.AddGold(50);
		string b = Player.ExportCloudSave();
		// CompareSave takes the local save first, so b, holding 50 more gold, is ahead of a.
		Assert.Equal(R.LOCAL_IS_AHEAD_CLOUD, Player.CompareSave(b, a));
		Assert.Equal(R.LOCAL_IS_BEHIND_CLOUD, Player.CompareSave(a, b));
		Assert.Equal(R.NO_MISIGHTFUL_DIFFRENCE, Player.CompareSave(a, a));
		Player.ImportCloudSave(a);
		Assert.Equal(100, Player.GetGold());

		// A new directory means a new player, whose save compares as a different user.
		Start();
		Player.Init();
		Player.SaveToDisk();
		Assert.Equal(R.DIFFERENT_USERS, Player.CompareSave(Player.ExportCloudSave(), a));
	}

	[Fact]
	public void TheDailyRewardComesOnceADayAndShowsTheTimeLeft()
	{
		Start();
		Player.Init();
		Player.SaveToDisk();
		MenuLevels.Load(Menu);
		Assert.False(MenuLevels.daily.activeSelf);

		// Moving the first-visit time back a day makes the reward ready at the next menu load.
		ObscuredPrefs.SetString("DailyReward_FirstTime", DateTime.Now.AddDays(-1).ToString("s"));
		MenuLevels.Load(Menu);
		TextMesh t = MenuLevels.daily.GetComponent<DailyReward>().rewardInfoText;
		Assert.Equal("Your daily reward is ready!", t.text);
		MenuLevels.Click(MenuLevels.daily);
		Assert.True(Arrives("DailyReward"));

		Run();
		MenuLevels.Load(Menu);
		t = MenuLevels.daily.GetComponent<DailyReward>().rewardInfoText;
		// Time until midnight formatted H:MM, allowing up to 2 seconds of drift: at 21:30 it gives
		// "Next reward in 2:30".
		Func<int, string> left = s => { TimeSpan l = DateTime.Today.AddDays(1) - DateTime.Now.AddSeconds(-s); return "Next reward in " + l.Hours + ":" + l.Minutes.ToString("00"); };
		Assert.Contains(t.text, new[] { left(0), left(2) });
		MenuLevels.Click(MenuLevels.daily);
		Assert.False(Arrives("DailyReward", 1));
	}

	[Fact]
	public void TheVideoButtonPaysTheRewardItShowsAtMostOneGemADay()
	{
		Start();
		MenuLevels.Load(Base);
		// A fixed seed makes the 40 rewards repeat on every run.
		UnityEngine.Random.seed = 1;
		TextMesh label = MenuLevels.video.GetComponentInChildren<TextMesh>();
		string[] kinds = { "Free gold", "Free gem", "Free scroll", "Free potion" };
		int[] seen = new int[4];
		for (int n = 0; n < 40; n++)
		{
			int k = Array.IndexOf(kinds, label.text);
			int[] had = { Player.GetGold(), Player.GetGems(), Player.GetScrolls().GetScrollAmount(eScroll.fireRain), Player.GetScrolls().GetScrollAmount(eScroll.healing_50) };
			MenuLevels.Click(MenuLevels.video);
			int[] got = { Player.GetGold() - had[0], Player.GetGems() - had[1], Player.GetScrolls().GetScrollAmount(eScroll.fireRain) - had[2], Player.GetScrolls().GetScrollAmount(eScroll.healing_50) - had[3] };
			seen[k]++;
			// Only the item named on the label before the click may rise, by exactly one; gold
			// pays 50 to 300 in steps of 10 and says so in the message box.
			for (int i = 1; i < 4; i++) Assert.Equal(i == k ? 1 : 0, got[i]);
			if (k == 0) Assert.True(got[0] >= 50 && got[0] <= 300 && got[0] % 10 == 0 && MenuLevels.msg.text == "You got " + got[0] + " gold!");
			EngineHost.RunFor(0.6f);
		}
		// Out of 40 videos the gem comes exactly once, and gold shows more often than scrolls.
		Assert.Equal(1, seen[1]);
		Assert.True(seen[0] > seen[2] && seen[2] > 0 && seen[3] > 0);
	}

	[Fact]
	public void BannersShowWhereTheConfigSays()
	{
		Start();
		MenuLevels.Load(Menu);
		Assert.True(AdsManager.bannerVisible);
		MenuLevels.Load("Mission_01");
		Assert.False(AdsManager.bannerVisible);
		MenuLevels.Load(Base);
		Assert.True(AdsManager.bannerVisible);
	}

	[Fact]
	public void PlayFadesOutAndLoadsTheLevelTheProgressLeadsTo()
	{
		Start();
		MenuLevels.Load(Menu);
		// Before the tutorial is finished, Play points back at the menu; afterwards it leads to
		// the map, and after a mission star to the base.
		Assert.Equal(Menu, MenuLevels.play.GetComponent<MUI_click_LoadScene_Fade>().sceneName);
		Player.SetTutorialFinished(true);
		MenuLevels.Load(Menu);
		EngineHost.RunFor(2.1f);
		MenuLevels.Click(MenuLevels.play);
		EngineHost.RunFor(0.5f);
		// Half a second into the click the fade is partway and the menu is still loaded. The map
		// arrives within a second, with a single PlayerSave kept, and the fade clears within 2.2
		// seconds.
		Assert.True(MUI_Fade.alpha > 0.3f && MUI_Fade.alpha < 0.9f && Level == Menu);
		Assert.True(Arrives(LoadingLevel.levelHumanMap, 1));
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(PlayerSave)));
		Assert.True(MUI_Fade.alpha > 0.9f && EngineHost.RunUntil(() => MUI_Fade.alpha == 0, 2.2f));

		MenuLevels.Click(MenuLevels.back);
		Assert.True(Arrives(Menu));
		MissionManager.AddStar("Mission_01");
		MenuLevels.Load(Menu);
		MenuLevels.Click(MenuLevels.play);
		Assert.True(Arrives(Base));
	}

	[Fact]
	public void AMultipageTextPagesByItsButtons()
	{
		MUI_multipage_text m = null;
		GameObject next = null, prev = null, close = null;
		Start(() =>
		{
			GameObject w = BattleLevel.Obj("Window", MenuLevels.ui.transform.parent.gameObject);
			m = w.AddComponent<MUI_multipage_text>();
			m.maxLines = 3;
			m.text = BattleLevel.Text("Text", w, Vector3.zero);
			m.buttonNext = next = BattleLevel.Button("Next", w, new Vector3(4, -4, 0), w, "Next");
			m.buttonPrev = prev = BattleLevel.Button("Prev", w, new Vector3(-4, -4, 0), w, "Prev");
			m.buttonClose = close = BattleLevel.Button("Close", w, new Vector3(0, -4, 0), w, "CloseNow");
			close.SetActive(false);
		});
		MenuLevels.Load(Menu);
		// At most three lines per page, and <page_break> ends a page early. The pages here are
		// "A\nB", "C\nD\nE" and "F"; Prev is hidden on the first page and Next on the last.
		m.PrepareText("A\nB\n<page_break>\nC\nD\nE\nF");
		Assert.Equal("A\nB", m.text.text);
		Assert.False(prev.activeSelf);
		MenuLevels.Click(next);
		Assert.Equal("C\nD\nE", m.text.text);
		MenuLevels.Click(prev);
		Assert.Equal("A\nB", m.text.text);
		MenuLevels.Click(next);
		MenuLevels.Click(next);
		Assert.Equal("F", m.text.text);
		Assert.False(next.activeSelf);
		MenuLevels.Click(prev);
		Assert.Equal("C\nD\nE", m.text.text);
		// New text restarts the paging, so the next click reaches its second page and shows Prev.
		m.PrepareText("A\n<page_break>\nC");
		MenuLevels.Click(next);
		Assert.True(prev.activeSelf);
		MenuLevels.Click(close);
		Assert.False(m.gameObject.activeSelf);
	}

	static GameObject Lang(string language, bool reverse, bool destroy)
	{
		// The name joins the three settings, e.g. "PolishTrueFalse".
		GameObject go = BattleLevel.Visible(language + reverse + destroy);
		go.AddComponent<BoxCollider>();
		ShowLanguageCondition c = go.AddComponent<ShowLanguageCondition>();
		c.showForLanguage = new[] { language };
		c.reverseShowCondition = reverse;
		c.destroyIfNotShow = destroy;
		return go;
	}

	[Fact]
	public void LevelPiecesShowOrGoByLanguageCloudTutorialAndStars()
	{
		GameObject[] lang = null;
		GameObject arrow = null, noTutorial = null;
		Start(() =>
		{
			lang = new[] { Lang("English", false, false), Lang("Polish", false, false), Lang("Polish", true, false), Lang("Polish", false, true) };
			ShowHelper h = BattleLevel.Obj("Helper").AddComponent<ShowHelper>();
			h.showWhen = eShowCondition.stars;
			h.param = 1;
			arrow = BattleLevel.Obj("Arrow", h.gameObject);
			noTutorial = BattleLevel.Obj("NoTutorial");
			noTutorial.AddComponent<DeleteInTutorial>();
			// The tutorial level gets a Tutorial with no points.
			if (Level == LoadingLevel.levelTutorial) BattleLevel.Obj("Tutorial").AddComponent<Tutorial>().point = new Transform[0];
		});
		MenuLevels.Load(Menu);
		// English shows and Polish hides, while the reversed Polish piece shows; the
		// destroy-if-hidden Polish piece is gone.
		Assert.Equal(new[] { true, false, true }, lang.Take(3).Select(g => g.GetComponent<Renderer>().enabled && g.GetComponent<Collider>().enabled));
		// DeleteInTutorial keeps its object outside the tutorial, and the helper's arrow shows
		// only at exactly one star: hidden at 0 and 2.
		Assert.True(lang[3] == null && noTutorial != null && !arrow.activeSelf);
		MissionManager.AddStar("Mission_01");
		EngineHost.Step();
		Assert.True(arrow.activeSelf);
		MissionManager.AddStar("Mission_01");
		EngineHost.Step();
		Assert.False(arrow.activeSelf);

		// The cloud popup closes through its first child. Once UsedCloudStorage is set, it does
		// not appear on the next menu load.
		Assert.True(MenuLevels.popup != null);
		MenuLevels.Click(MenuLevels.popup.transform.GetChild(0).gameObject);
		Assert.True(MenuLevels.popup == null);
		PlayerPrefs.SetInt("UsedCloudStorage", 1);
		MenuLevels.Load(Menu);
		Assert.True(MenuLevels.popup == null);

		MenuLevels.Load(LoadingLevel.levelTutorial);
		Assert.True(noTutorial == null);
	}

	[Fact]
	public void InTheBaseHousesTakeClicksAndTheCameraDragsUnlessAWindowLocksIt()
	{
		Start();
		MenuLevels.Load(Base);
		// A held press on the house reaches it until the BaseUI layer is deactivated.
		Assert.Equal(MenuLevels.house, Press(MenuLevels.house.transform.position));
		// Drags the mouse 200 pixels right over three steps and returns how far the main camera
		// moved.
		Func<Vector3> drag = () =>
		{
			Vector3 p = Camera.main.transform.position;
			EngineHost.MouseMove(new Vector3(100, 100, 0));
			EngineHost.MouseDown();
			EngineHost.Step();
			EngineHost.MouseMove(new Vector3(300, 100, 0));
			EngineHost.Step(2);
			EngineHost.MouseUp();
			EngineHost.Step();
			return Camera.main.transform.position - p;
		};
		MenuLevels.lockCam.SetActive(true);
		// The camera stays put while the lock window is active and moves left more than a unit
		// once it closes.
		Assert.Equal(Vector3.zero, drag());
		MenuLevels.lockCam.SetActive(false);
		Assert.True(drag().x < -1);
		MenuLevels.houseLayer.SetActive(false);
		Assert.Null(Press(MenuLevels.house.transform.position));
	}

	[Fact]
	public void TheMenuCameraSwaysAndTheScreenTurnsWithTheDevice()
	{
		Start();
		MenuLevels.Load(Menu);
		EngineHost.RunFor(5);
		// The menu camera's x follows -sin(t / 10) * 0.25 to four decimals.
		Assert.Equal(-Mathf.Sin(Time.time / 10) * 0.25f, MenuLevels.menuCam.transform.localPosition.x, 4);
		// With the standalone flags cleared, acceleration steers the sway: x = 1 holds it between
		// 0.2 and 0.25.
		Platform.linuxStandalone = Platform.winStandalone = Platform.macOsStandalone = false;
		Device("acceleration", new Vector3(1, 0, 0));
		EngineHost.RunFor(3);
		Assert.InRange(MenuLevels.menuCam.transform.localPosition.x, 0.2f, 0.25f);

		// A portrait device keeps the screen in landscape left; landscape right is followed, in
		// the base level as well.
		Device("deviceOrientation", DeviceOrientation.Portrait);
		EngineHost.Step();
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		Device("deviceOrientation", DeviceOrientation.LandscapeRight);
		EngineHost.Step();
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
		MenuLevels.Load(Base);
		Device("deviceOrientation", DeviceOrientation.LandscapeLeft);
		EngineHost.Step();
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
	}

	[Fact]
	public void TestingHelperSwitchesSaveFinishTutorialCallVictoryAndDelete()
	{
		TestingHelper h = null;
		// Each helper flag acts on the next step. The victory grants one star, deleting clears
		// stars and gold, adding gold gives 1000 and one gem, and both add flags reset.
		BattleLevel.Load(Directory.CreateTempSubdirectory("game").FullName, () => { BattleLevel.Build(); h = BattleLevel.Obj("TestingHelper").AddComponent<TestingHelper>(); });
		h.setTutorialFinished = true;
		EngineHost.Step();
		Assert.True(Player.HaveGameSave() && Player.LoadGameSave().Contains("\"tutorial\":1"));
		h.callVictory = true;
		EngineHost.Step();
		Assert.True(UI_Victory.shown && BattleLevel.victoryText.text.StartsWith("Victory"));
		Assert.Equal(1, MissionManager.GetAllStars());
		h.deleteSaves = true;
		EngineHost.Step();
		Assert.False(Player.HaveGameSave());
		Assert.Equal(0, MissionManager.GetAllStars() + Player.GetGold());
		int gems = Player.GetGems();
		h.addGem = h.addGold = true;
		EngineHost.Step();
		Assert.Equal(new[] { gems + 1, 1000 }, new[] { Player.GetGems(), Player.GetGold() });
		Assert.False(h.addGem || h.addGold);
		h.savePlayerNow = true;
		EngineHost.Step();
		Assert.True(Player.HaveGameSave());
	}

	[Fact]
	public void TestingHelperKeysChangeResolutionTakeScreenshotsAndLoadAllMissions()
	{
		TestingHelper h = null;
		Start(() => { if (!h) h = BattleLevel.Obj("TestingHelper").AddComponent<TestingHelper>(); });
		MenuLevels.Load(Menu);
		// Two presses of F5 leave the width at 1920.
		EngineHost.PressKey(KeyCode.F5);
		EngineHost.PressKey(KeyCode.F5);
		Assert.Equal(1920, MUI_Screen.width);
		EngineHost.PressKey(KeyCode.F6);
		Assert.True(File.Exists(Path.Combine(dir, "Screenshot_0001_1920x1080.png")));
		// F9 saves screenshot 2 at every test resolution, with and without UI, then turns the UI
		// back on. The next F6 is numbered 3 and taken at the last test resolution.
		EngineHost.PressKey(KeyCode.F9);
		EngineHost.RunFor(1);
		foreach (MUI_setup_Scaler.TestResolution r in MUI_setup_Scaler.testResolutions)
			foreach (string s in new[] { "", "_NoUI" })
				Assert.True(File.Exists(Path.Combine(dir, "Screenshot_0002_" + r.screenshotName + s + ".png")));
		Assert.True(MenuLevels.ui.gameObject.activeSelf);
		EngineHost.PressKey(KeyCode.F6);
		Assert.True(File.Exists(Path.Combine(dir, "Screenshot_0003_" + MUI_setup_Scaler.testResolutions.Last().screenshotName + ".png")));

		// The helper loads each mission in list order, up to 6 seconds apiece, and leaves the last
		// as the current mission.
		h.loadAllMissions = true;
		foreach (MissionManager.MissionData m in MissionManager.data)
			Assert.True(Arrives(m.scene_name, 6));
		Assert.Equal(MissionManager.data.Last().scene_name, Player.currentMission);
	}

	static GameObject Part(string name)
	{
		GameObject go = BattleLevel.Obj(name);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static string Shape(HouseGenerator g)
	{
		return string.Join(";", g.root.GetComponentsInChildren<MeshFilter>().Select(f => f.sharedMesh.name + f.transform.position));
	}

	[Fact]
	public void AHouseIsBuiltFromPartMeshesTheSameForTheSameSeed()
	{
		Start();
		HouseGenerator g = BattleLevel.Obj("HouseGenerator").AddComponent<HouseGenerator>();
		g.block = Part("Block");
		g.blockBase = Part("BlockBase");
		g.blockWall = Part("BlockWall");
		g.rootPrefab = BattleLevel.Obj("Root");
		// The same seed rebuilds an identical house. The previous root is replaced, leaving one
		// "house", the part templates are hidden, and NextSeed changes the shape.
		g.SetSeed(3);
		string a = Shape(g);
		g.SetSeed(3);
		Assert.Equal(a, Shape(g));
		Assert.Equal("house", g.root.name);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(GameObject)), o => ((GameObject)o).name == "house");
		foreach (string p in new[] { "base", "door", "window", "roof" }) Assert.Contains("p_house_" + p + "_", a);
		Assert.False(g.block.activeSelf || g.blockBase.activeSelf || g.blockWall.activeSelf);
		g.NextSeed();
		Assert.NotEqual(a, Shape(g));
	}

	static string[] Names(Unit[] units)
	{
		return units.Select(u => u.name).ToArray();
	}

	[Fact]
	public void UnitPrefabsAreFoundByIdAndByThePlayersUpgrades()
	{
		Start();
		Player.Init();
		// Ids 0 to 2 give these prefabs, and 3 gives null.
		Assert.Equal(new[] { "Unit_Catapult", "Unit_Crossbow_1_2", "Unit_Infantry_1_2" }, Names(new[] { UnitData.GetUnit(0), UnitData.GetUnit(1), UnitData.GetUnit(2) }));
		Assert.Null(UnitData.GetUnit(3));
		Unit spawned = UnitData.SpawnUnit(1, new Vector3(30, 0, 40), 1);
		Assert.Contains(spawned, UnityEngine.Object.FindObjectsOfType(typeof(Unit)));
		Assert.Equal(new Vector3(30, 0, 40), spawned.transform.position);
		// A new player gets only Militia_1. The militia upgrade replaces it with Militia_2, and
		// the crossbow upgrade adds Crossbow_1.
		Assert.Equal(new[] { "Unit_Militia_1" }, Names(UnitLoader.GetAvailablePlayerUnits()));
		Player.AddUpgrade(eUpgrade.human_Militia);
		Player.AddUpgrade(eUpgrade.human_Crossbow);
		Assert.Equal(new[] { "Unit_Militia_2", "Unit_Crossbow_1" }, Names(UnitLoader.GetAvailablePlayerUnits()));
		Assert.Null(UnitLoader.FindUnitByUpgrade(eUpgrade.human_Pikeman, 0));
		BattleLevel.Load(null, () => BattleLevel.Build(false));
		// The last argument sets the spawned unit's condition: 0.5 gives a half-strength unit once
		// it is ready.
		Unit half = UnitData.SpawnUnit(2, Map.Cube2World(new Vector3(10, 20, -30)), 0.5f);
		Assert.True(EngineHost.RunUntil(() => half.IsReady(), 5));
		Assert.Equal(0.5f, half.GetCondition());
	}

	class Callback : Boo.Lang.ICallable
	{
		/// <summary>
		/// Records the arguments of the last call and returns them.
		/// </summary>
		public object[] args;
		public object Call(object[] a) { return args = a; }
	}

	[Fact]
	public void CheckAppInstalledAnswersNotInstalledAndGoes()
	{
		Start();
		Callback cb = new Callback();
		CheckAppInstalled c = BattleLevel.Obj("Check").AddComponent<CheckAppInstalled>();
		c.bundleID = "com.example.game";
		c.resultCallback = cb;
		// After one step the callback has received the component reporting not installed, and the
		// component has been destroyed, so it compares equal to null.
		EngineHost.Step();
		Assert.False(((CheckAppInstalled)cb.args[0]).isInstalled);
		Assert.True(c == null);
	}
}
