// The host's part of the base level (LoadingLevel.levelBase): the player's town, made from the game's classes.
using System;
using UnityEngine;
using static BattleLevel;

// stands in for the scenes' buttons that open or close a window (not among the game's scripts)
public class WindowButton : MonoBehaviour
{
	/// <summary>
	/// The object to hide and the object to show on a click. Either may be left unset, and an unset
	/// one is skipped.
	/// </summary>
	public GameObject open, close;
	/// <summary>
	/// Hides first and then shows. So when open and close are the same object, it ends up shown.
	/// </summary>
	public void Click() { if (close) close.SetActive(false); if (open) open.SetActive(true); }
}

/// <summary>
/// Build creates every object of the base scene in code. The static fields keep the ones the tests
/// click or read, and each Build overwrites them, so they always refer to the latest load.
/// </summary>
public static class BaseLevel
{
	/// <summary>
	/// Tests compare some of these with null, such as construct, baseOnly and unlockRace. Unity's
	/// overloaded equality makes a destroyed object equal null, so those checks show whether the
	/// game removed it.
	/// </summary>
	public static GameObject ingame, barracks, militia, catapult, mages, noGems, construct, built, upgradesButton, buildButton, jewelerButton, keysButton, skirmish, skirmishInfo, raceButton, unlockRace, baseOnly;
	public static UI_House house;
	public static UI_Upgrades upgrades;
	public static ShopBuilding shop;
	public static UI_Jeveler jeweler;
	public static BuildBaseWindow build;
	public static Window_KeyboardCustomization keys;
	public static TextMesh gold, gems, houseIcon;

	/// <summary>
	/// A position on the UI plane; z is always 0.
	/// </summary>
	static Vector3 P(float x, float y) { return new Vector3(x, y, 0); }

	/// <summary>
	/// Makes a Button with no target or message. It adds a WindowButton whose Click hides close and
	/// shows open, and returns the button so callers can keep it.
	/// </summary>
	static GameObject Open(string name, GameObject parent, Vector3 pos, GameObject open, GameObject close)
	{
		GameObject go = Button(name, parent, pos, null, null);
		WindowButton w = go.AddComponent<WindowButton>();
		w.open = open;
		w.close = close;
		return go;
	}

	/// <summary>
	/// The window starts inactive. It appears only once something it is wired to shows it.
	/// </summary>
	static GameObject Window(string name, GameObject ui)
	{
		GameObject w = Obj(name, ui);
		w.SetActive(false);
		return w;
	}

	/// <summary>
	/// x moves the house along the row of cube cells (x, 10, -x-10). The three coordinates sum to
	/// zero; for x = 4 the cell is (4, 10, -14). The 6-unit box gives ClickWorld something to hit.
	/// With eUpgrade.none no BaseHouse is added, as for the mages guild, which gets other
	/// components instead.
	/// </summary>
	static GameObject House(string name, eUpgrade u, int x)
	{
		GameObject go = Visible(name, null, null, "house");
		go.transform.position = Map.Cube2World(new Vector3(x, 10, -x - 10));
		go.AddComponent<BoxCollider>().size = new Vector3(6, 6, 6);
		if (u != eUpgrade.none) go.AddComponent<BaseHouse>().upgrade = u;
		return go;
	}

	/// <summary>
	/// The KeyboardControl added to the managers is kept in kc. The missions button, the skirmish
	/// condition and the mages guild are created later and handed to it.
	/// </summary>
	public static void Build()
	{
		Ground(new Vector3(10, 8, -18));
		Map m = Obj("Map").AddComponent<Map>();
		m.tex = MapTexture();
		m.terrain = Visible("Terrain");
		GameObject ui = UI();

		GameObject managers = Obj("Managers");
		managers.AddComponent<UnitManager>();
		managers.AddComponent<KeyboardShortcuts>();
		managers.AddComponent<ClickUnitInBase>();
		managers.AddComponent<BaseTasks>();
		managers.AddComponent<PlayerSave>();
		KeyboardControl kc = managers.AddComponent<KeyboardControl>();

		ingame = Obj("IngameUI", ui);
		ingame.AddComponent<UI_Ingame>();
		ingame.AddComponent<AddRemoveLayer>();
		GoldGemsDisplay gg = ingame.AddComponent<GoldGemsDisplay>();
		// The same TextMesh goes to the display and to the static field, so tests read exactly
		// what the display writes.
		gold = gg.textGold = Text("Gold", ingame, P(-15, 9));
		gems = gg.textGems = Text("Gems", ingame, P(-11, 9));
		noGems = Obj("NoGems", ingame);
		ingame.AddComponent<ShowWhenNoGems>().go = noGems;
		GameObject missions = Button("Missions", ingame, P(15, -8), null, null);
		// KeyboardControl holds this scene loader, and the tests press M to load the human map
		// through it.
		kc.base_loadMissionsMapScript = missions.AddComponent<MUI_click_LoadScene_Fade>();
		kc.base_loadMissionsMapScript.sceneName = LoadingLevel.levelHumanMap;
		// The button and its info text sit at the same spot under one DisableIfArmySmaller object.
		// The tests expect only one of them to be active, depending on the player's progress.
		DisableIfArmySmaller das = Obj("Skirmish", ingame).AddComponent<DisableIfArmySmaller>();
		skirmish = das.button = Button("Button", das.gameObject, P(15, -6), null, null);
		skirmishInfo = das.info = Text("Info", das.gameObject, P(15, -6)).gameObject;
		kc.base_skirmishCondition = das;
		raceButton = Button("Greenskin", ingame, P(15, 6), null, null);
		raceButton.AddComponent<SetRace>().race = eRace.greenskin;
		unlockRace = Obj("UnlockGreenskin", ingame);
		unlockRace.AddComponent<UnlockRaceButton>();
		baseOnly = Obj("BaseOnly", ingame);
		baseOnly.AddComponent<OnlyWhenHaveBase>();

		// Only the barracks gets the floating icon, the Construct part and the Built part. Tests
		// read Built's first child, which is the Roof made below.
		barracks = House("Barracks", eUpgrade.human_ArmySize, 4);
		HouseIcon_Floating icon = Obj("Icon", barracks).AddComponent<HouseIcon_Floating>();
		icon.upgrade = eUpgrade.human_ArmySize;
		houseIcon = icon.text = Text("Text", icon.gameObject, Vector3.zero);
		icon.bkg = Visible("Bkg", icon.gameObject).transform;
		icon.progressL = Visible("Progress", icon.gameObject).renderer;
		// Tests expect this object to be gone once the barracks is built.
		construct = Visible("Construct", barracks);
		construct.AddComponent<ConstructHouseButton>().upgrade = eUpgrade.human_ArmySize;
		built = Obj("Built", barracks);
		built.AddComponent<ShowIfUpgrade>().upgrade = eUpgrade.human_ArmySize;
		Visible("Roof", built);
		militia = House("Militia", eUpgrade.human_Militia, 7);
		militia.GetComponent<BaseHouse>().spawnUnitPos = Obj("Spawn", militia).transform;
		// The spawn point is the cube cell (7, 5, -12). Tests check that recruited units stand
		// within 8 world units of it.
		militia.GetComponent<BaseHouse>().spawnUnitPos.position = Map.Cube2World(new Vector3(7, 5, -12));
		catapult = House("Catapult", eUpgrade.human_Catapult, 10);
		mages = House("MagesGuild", eUpgrade.none, 13);
		mages.AddComponent<ClickableObject>();
		kc.base_magesGuildBuilding = mages;

		// These write into BattleLevel's static unitText, unitInfo and messageText, imported
		// through using static. The base and the battle therefore share those fields.
		UnitWindow uw = Obj("UnitWindow", ui).AddComponent<UnitWindow>();
		unitText = uw.text = Text("Text", uw.gameObject, P(-17, 9));
		unitInfo = uw.text2 = Text("Text2", uw.gameObject, P(-17, 6));
		uw.bkg = Visible("Bkg", uw.gameObject);
		uw.portrait = Visible("Portrait", uw.gameObject).renderer;
		uw.progress = Visible("Progress", uw.gameObject).renderer;
		Message msg = Obj("Message", ui).AddComponent<Message>();
		messageText = msg.text = Text("Text", msg.gameObject, P(0, 5));

		// Made with Obj rather than Window, so Build does not deactivate this window.
		GameObject hw = Obj("HouseWindow", ui);
		house = hw.AddComponent<UI_House>();
		house.ingameUI = ingame;
		house.textName = Text("Name", hw, P(0, 8));
		house.textDescription = Text("Descr", hw, P(0, 6));
		house.uPrice = Text("UPrice", hw, P(0, -6));
		house.upgradeButton = Button("Upgrade", hw, P(0, -8), hw, "Upgrade");
		// Build shares the Upgrade button's spot and sends the same "Upgrade" message to the
		// window.
		house.buildButton = Button("Build", hw, P(0, -8), hw, "Upgrade");
		GameObject sb = house.soldierBox = Obj("Soldier", hw);
		house.textSName = Text("SName", sb, P(8, 8));
		house.textSoldier = Text("Soldier", sb, P(8, 6));
		house.rPrice = Text("RPrice", sb, P(8, -6));
		house.recruitButton = Button("Recruit", sb, P(8, -8), hw, "Recruit");
		house.portrait = Visible("Portrait", sb).renderer;
		house.unit1Text = Text("Unit1", sb, P(8, 2));
		house.unit2Text = Text("Unit2", sb, P(12, 2));
		house.progressL = Visible("ProgressL", hw).renderer;
		house.progressU = Visible("ProgressU", hw).renderer;
		// A single progress material, made from the built-in Diffuse shader.
		house.progressMat = new Material[] { new Material(Shader.Find("Diffuse")) };
		Open("Close", hw, P(15, -8), ingame, hw);

		GameObject upw = Window("Upgrades", ui);
		upgrades = upw.AddComponent<UI_Upgrades>();
		upgrades.ingameUI = ingame;
		upgrades.icon = Visible("Icon", upw).renderer;
		upgrades.buttons = Obj("Buttons", upw);
		// Each button is named "U" plus the upgrade's integer value. The tests find them as U11
		// and U23.
		eUpgrade[] ids = { eUpgrade.human_Hero1Regeneration, eUpgrade.human_ShieldBearerP };
		for (int i = 0; i < ids.Length; i++)
		{
			// The buttons go left to right: i = 0 is at x = -15 and i = 1 at x = -11.
			GameObject b = Button("U" + (int)ids[i], upgrades.buttons, P(-15 + 4 * i, 6), null, null);
			b.AddComponent<UpgradeButton>().id = ids[i];
			Text("Text", b, Vector3.zero);
			Obj("Purchased", b);
		}
		GameObject dw = upgrades.descriptionWindow = Obj("Description", upw);
		upgrades.descriptionTitle = Text("Title", dw, P(0, 8));
		upgrades.descriptionText = Text("Text", dw, P(0, 6));
		upgrades.priceText = Text("Price", dw, P(0, -6));
		upgrades.unitWindow = Obj("Unit", dw);
		upgrades.unit1Text = Text("Unit1", upgrades.unitWindow, P(8, 2));
		upgrades.unit2Text = Text("Unit2", upgrades.unitWindow, P(12, 2));
		upgrades.upgradeButton = Button("Upgrade", dw, P(0, -8), upw, "UpgradeNow");
		// Buy shares the Upgrade button's spot. Tests expect only one of the two to be shown for a
		// chosen upgrade.
		upgrades.buyButton = Button("Buy", dw, P(0, -8), null, null);
		upgrades.buyButton.AddComponent<IAP_click_Purchase>();
		upgrades.getGemButton = Button("GetGems", dw, P(4, -8), null, null);
		// Back hides the description and shows the button list again; Close leaves the whole
		// window for the ingame UI.
		Open("Back", dw, P(15, -8), upgrades.buttons, dw);
		Open("Close", upgrades.buttons, P(15, -8), ingame, upw);

		GameObject sw = Window("MagesShop", ui);
		shop = sw.AddComponent<ShopBuilding>();
		shop.upgrade = eUpgrade.human_MagesGuild;
		shop.textName = Text("Name", sw, P(0, 9));
		shop.textDescription = Text("Descr", sw, P(0, 8));
		shop.upgradeButton = Button("Upgrade", sw, P(11, -8), sw, "UpgradeNow");
		// One scroll for level 1 and one for level 2; levels 3 to 5 share a single empty array.
		shop.scrolls1 = new eScroll[] { eScroll.weaponDamage50 };
		shop.scrolls2 = new eScroll[] { eScroll.fireRain };
		shop.scrolls3 = shop.scrolls4 = shop.scrolls5 = new eScroll[0];
		shop.leveldescr = new GameObject[4];
		for (int i = 0; i < 4; i++) shop.leveldescr[i] = Obj("Level" + i, sw);
		// The row sits under List/Rows and is given to the shop as its prefab.
		GameObject row = Obj("Row", Obj("Rows", Obj("List", sw)));
		row.transform.localPosition = P(-5, 6);
		ScrollShopButton ssb = row.AddComponent<ScrollShopButton>();
		ssb.text = Text("Text", row, Vector3.zero);
		ssb.textHas = Text("Has", row, P(3, 0));
		ssb.textPrice = Text("Price", row, P(5, 0));
		ssb.buyButton = Button("Buy", row, P(7, 0), row, "Buy");
		ssb.icon = Visible("Icon", row).renderer;
		// The Sell button's renderer serves as the has-icon. Tests sell by clicking that button.
		ssb.iconHas = Button("Sell", row, P(10, 0), row, "Sell").renderer;
		shop.scrollWindowPrefab = row;
		Open("Close", sw, P(15, -8), ingame, sw);
		// The guild house itself opens the shop and hides the ingame UI, in the same way as a
		// window button.
		mages.AddComponent<WindowButton>().open = sw;
		mages.GetComponent<WindowButton>().close = ingame;

		GameObject jw = Window("Jeweler", ui);
		jeweler = jw.AddComponent<UI_Jeveler>();
		jeweler.text = Text("Text", jw, P(0, 6));
		jeweler.textSell = Text("TextSell", jw, P(0, 2));
		Button("Buy", jw, P(-4, -4), jw, "Buy");
		Button("Sell", jw, P(4, -4), jw, "Sell");
		Open("Close", jw, P(15, -8), ingame, jw);

		GameObject bw = Window("BuildBase", ui);
		build = bw.AddComponent<BuildBaseWindow>();
		build.buttons = Obj("Buttons", bw);
		string[] actions = { "Build", "CancelBuild", "RotateLeft", "RotateRight" };
		// Four buttons at x = -4, -1, 2 and 5. Each is named after its action and sends that same
		// name to the build window, and the tests look them up by those names.
		for (int i = 0; i < 4; i++) Button(actions[i], build.buttons, P(-4 + 3 * i, -8), bw, actions[i]);
		build.prefabButtonCategory = Button("Category", bw, P(-15, 6), bw, "OpenCategory");
		build.prefabButtonObject = Button("Element", bw, P(-11, 6), bw, "Choose");
		// The elements are a scene root, not under the UI. They are deactivated after being filled
		// so their models stay hidden.
		build.elements = Obj("Elements").transform;
		for (int i = 0; i < 2; i++)
		{
			BuildElement be = Obj("Element" + i, build.elements.gameObject).AddComponent<BuildElement>();
			be.id = i;
			// Element i has id i and category i, so element 1 is the one in category 1.
			be.category = (eBuildCategory)i;
			Visible("Model", be.gameObject).transform.localScale = new Vector3(4, 2, 4);
		}
		build.elements.gameObject.SetActive(false);
		Open("Close", bw, P(15, -8), ingame, bw);

		GameObject kw = Window("Keys", ui);
		keys = kw.AddComponent<Window_KeyboardCustomization>();
		for (int i = 0; i < 2; i++)
		{
			// The first line is at y = 8 and the second at y = 7. The 16x1 box makes the whole
			// line clickable, and a click sends OnClickShortcut to the window.
			TextMesh line = Text("Line" + i, kw, P(-8, 8 - i));
			line.gameObject.AddComponent<BoxCollider>().size = new Vector3(16, 1, 0.2f);
			MUI_click_SendMessage s = line.gameObject.AddComponent<MUI_click_SendMessage>();
			s.target = kw;
			s.message = "OnClickShortcut";
			if (i == 0) keys.firstLine = line; else keys.nextLine = line;
		}
		keys.buttonCloseToSettings = Open("Close", kw, P(15, -8), ingame, kw);
		// Both close buttons share one spot and both return to the ingame UI.
		keys.buttonCloseToIngame = Open("CloseToGame", kw, P(15, -8), ingame, kw);
		Button("Reset", kw, P(11, -8), kw, "OnClickReset");

		// The ingame toolbar holds four buttons at x = -15, -11, -7 and -3. Each hides the ingame
		// UI and shows its window.
		upgradesButton = Open("OpenUpgrades", ingame, P(-15, -8), upw, ingame);
		buildButton = Open("OpenBuild", ingame, P(-11, -8), bw, ingame);
		jewelerButton = Open("OpenJeweler", ingame, P(-7, -8), jw, ingame);
		keysButton = Open("OpenKeys", ingame, P(-3, -8), kw, ingame);
	}

	// a fresh game with the player's state set by setup, and the base level loaded
	public static void Load(string data, Action setup = null)
	{
		// Player.Init runs before setup, so setup edits the freshly loaded player state. That
		// state is already in place when the level builds.
		EngineHost.FreshStart(data);
		Player.Init();
		if (setup != null) setup();
		// The level must be registered before LoadLevel can build it. Step(10) then lets the
		// scene's scripts run their first frames.
		EngineHost.RegisterLevel(LoadingLevel.levelBase, Build);
		EngineHost.LoadLevel(LoadingLevel.levelBase);
		EngineHost.Step(10);
	}
}
