/*
 * Tests of the base level that act as a player would. Each loads the level through BaseLevel.Load
 * with a fresh data folder and clicks houses, windows and keys. They then check Player's values
 * and the texts shown. Several reopen the same folder with FreshStart or Load to show that the
 * values were saved. The helpers click UI objects, find every component of a type, and pick the
 * active button that sends a given message and parameter.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static BaseLevel;
using static UnityEngine.EngineHost;

public class BaseTests
{
	/// <summary>
	/// A new temporary folder for each test, so saved games never carry over between tests.
	/// </summary>
	static string NewData() { return Directory.CreateTempSubdirectory("game").FullName; }
	static void Ui(GameObject b) { BattleLevel.ClickUI(b); }
	/// <summary>
	/// Finds a child by name; if there is none, Find gives null and the click throws.
	/// </summary>
	static void Ui(Component c, string child) { Ui(c.transform.Find(child).gameObject); }
	static T[] All<T>() { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	static GameObject Sender(string message, int param)
	{
		// Only buttons active in the hierarchy count, so a hidden button with the same message and
		// parameter is skipped. First throws if none matches.
		return All<MUI_click_SendMessage>().First(s => s.message == message && s.useParam && s.param == param && s.gameObject.activeInHierarchy).gameObject;
	}

	[Fact]
	public void AHouseBuildsForGemsAndRecruitsForGoldByItsWindow()
	{
		string d = NewData();
		Load(d, () => Player.SetGold(100));
		Assert.Single(All<Unit>());
		Assert.Equal("Use a gem to build the barracks.", BattleLevel.messageText.text);
		Assert.False(built.transform.GetChild(0).gameObject.activeSelf);
		ClickWorld(barracks.transform.position);
		Assert.True(house.gameObject.activeSelf);
		Assert.False(ingame.activeSelf);
		Assert.Equal("Barracks", house.textName.text);
		Ui(house.buildButton);
		Assert.Equal(0, Player.GetGems());
		Assert.True(ingame.activeSelf);
		ClickWorld(militia.transform.position);
		Assert.Equal("Militia Camp", house.textName.text);
		// The recruit price is read from the window, so the final gold check is 100 - price with
		// no fixed number.
		int price = int.Parse(house.rPrice.text);
		Ui(house.recruitButton);
		// Recruiting takes time, so the test waits up to 5 seconds for the second unit.
		Assert.True(RunUntil(() => All<Unit>().Length == 2, 5));
		RunFor(3);
		Assert.Equal("Win missions to earn more gems.", BattleLevel.messageText.text);
		Assert.Equal("0", gems.text);
		Assert.Equal("" + (100 - price), gold.text);
		Assert.True(noGems.activeSelf);
		Assert.True(built.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(construct == null);
		Assert.Equal("Army size", houseIcon.text);
		Assert.All(All<Unit>(), u => Assert.True((u.transform.position - militia.GetComponent<BaseHouse>().spawnUnitPos.position).magnitude < 8));

		// Reloads the same folder without building the level, to read what was saved: army size 1,
		// two militia and the spent gold.
		FreshStart(d);
		Player.Init();
		Assert.Equal(1, Player.GetUpgrade(eUpgrade.human_ArmySize));
		Assert.Equal(2, Player.GetUnitsCount(eUpgrade.human_Militia));
		Assert.Equal(100 - price, Player.GetGold());
	}

	[Fact]
	public void AHouseWithoutItsRequiredBuildingOrGoldRefusesTheClick()
	{
		// Five gems, yet the catapult's window lists a requirement. Both the build and the recruit
		// click leave the gems and counts unchanged.
		Load(NewData(), () => Player.SetGems(5));
		ClickWorld(catapult.transform.position);
		Assert.Contains("Requires:", house.textDescription.text);
		Ui(house.buildButton);
		Assert.True(house.gameObject.activeSelf);
		Assert.Equal(0, Player.GetUpgrade(eUpgrade.human_Catapult));
		Ui(house, "Close");
		ClickWorld(militia.transform.position);
		Ui(house.recruitButton);
		Assert.True(house.gameObject.activeSelf);
		Assert.Equal(1, Player.GetUnitsCount(eUpgrade.human_Militia));
		Assert.Equal(5, Player.GetGems());
	}

	[Fact]
	public void TheUpgradesScreenUpgradesForGemsWhileThePremiumOneStaysLocked()
	{
		string d = NewData();
		Load(d, () => Player.SetGems(2));
		Ui(upgradesButton);
		Assert.False(ingame.activeSelf);
		// U11 is the first upgrade button made in Build.
		Ui(upgrades.buttons.transform.Find("U11").gameObject);
		Assert.True(upgrades.descriptionWindow.activeSelf);
		Assert.False(upgrades.buttons.activeSelf);
		Assert.Contains("Cost", upgrades.descriptionText.text);
		// Three clicks with 2 gems: two upgrades go through and the third is refused, leaving
		// level 2, 0 gems and the upgrade button hidden.
		for (int i = 0; i < 3; i++) Ui(upgrades.upgradeButton);
		Assert.Equal(0, Player.GetGems());
		Assert.Equal(2, Player.GetUpgrade(eUpgrade.human_Hero1Regeneration));
		Assert.False(upgrades.upgradeButton.activeSelf);
		Assert.True(upgrades.getGemButton.activeSelf);
		Ui(upgrades.descriptionWindow.transform, "Back");
		Ui(upgrades.buttons.transform.Find("U23").gameObject);
		Assert.True(upgrades.buyButton.activeSelf);
		Assert.False(upgrades.upgradeButton.activeSelf);
		// The premium upgrade's button carries this purchase id. Clicking it here leaves the
		// upgrade at 0.
		Assert.Equal("iap.templar_shieldbearer", upgrades.buyButton.GetComponent<IAP_click_Purchase>().sku);
		Ui(upgrades.buyButton);
		Assert.Equal(0, Player.GetUpgrade(eUpgrade.human_ShieldBearerP));
		Assert.True(upgrades.buyButton.activeSelf);

		FreshStart(d);
		Assert.Equal(2, Player.GetUpgrade(eUpgrade.human_Hero1Regeneration));
		Assert.Equal(0, Player.GetGems());
	}

	[Fact]
	public void TheMagesGuildTradesScrollsByItsLevelAndTheJewellerTradesGems()
	{
		// Setup sets param 13 to 1; after one upgrade the guild's level reads 2.
		Load(NewData(), () => { Player.SetGold(1000); Player.SetGems(1); Upgrades.GetParam(13).SetVal(1); });
		ClickWorld(mages.transform.position);
		Assert.True(shop.gameObject.activeSelf);
		Assert.EndsWith("\nBuy and sell scrolls.", shop.textDescription.text);
		ScrollShopButton[] rows = All<ScrollShopButton>().OrderBy(r => r.buildingLevel).ToArray();
		Assert.Equal(2, rows.Length);
		Assert.True(rows[0].buyButton.activeSelf);
		Assert.False(rows[1].buyButton.activeSelf);
		Ui(rows[0].buyButton);
		// Buying the level-1 scroll costs 80 (1000 to 920), and selling it back returns 40 (to
		// 960).
		Assert.Equal(920, Player.GetGold());
		Assert.Equal(1, Player.GetScrolls().GetScrollAmount(eScroll.weaponDamage50));
		Ui(rows[0].iconHas.gameObject);
		Assert.Equal(960, Player.GetGold());
		Assert.Equal(0, Player.GetScrolls().GetScrollAmount(eScroll.weaponDamage50));
		Ui(shop.upgradeButton);
		Assert.Equal(2, Player.GetUpgrade(eUpgrade.human_MagesGuild));
		Assert.Equal(0, Player.GetGems());
		// The second row's buy button shows only after a short delay, so the test runs 1.1
		// seconds.
		RunFor(1.1f);
		Assert.True(rows[1].buyButton.activeSelf);
		Ui(shop, "Close");
		Ui(jewelerButton);
		Ui(jeweler, "Buy");
		// A gem costs 400 gold: 960 - 400 = 560. The first sell gives 200 back (760). The second
		// sell has no gem, so gold stays put and the sell text says so.
		Assert.Equal(560, Player.GetGold());
		Assert.Equal(1, Player.GetGems());
		Ui(jeweler, "Sell");
		Ui(jeweler, "Sell");
		Assert.Equal(760, Player.GetGold());
		Assert.Equal(0, Player.GetGems());
		Assert.Contains("Not enough gems.", jeweler.textSell.text);
		Assert.Equal("Buy a gem for 400 gold.\nThe price is the same for each gem.", jeweler.text.text);
	}

	[Fact]
	public void BuildBaseWindowBuildsTheChosenElementWhereItIsDraggedAndTurned()
	{
		Load(NewData());
		Ui(buildButton);
		// Two steps let the window create its category buttons before Sender looks for them.
		Step(2);
		Ui(Sender("OpenCategory", 1));
		Ui(Sender("Choose", 1));
		// The dummy's second child is the part on the baseElement layer, and the mouse drags it.
		GameObject green = build.dummy.transform.GetChild(1).gameObject;
		Assert.Equal(LayerMask.NameToLayer("baseElement"), green.layer);
		Vector3 to = Map.Cube2World(new Vector3(12, 6, -18));
		// Mouse positions are screen points. Steps between down, move and up let each input frame
		// register.
		MouseMove(Camera.main.WorldToScreenPoint(green.transform.position));
		MouseDown();
		Step();
		MouseMove(Camera.main.WorldToScreenPoint(to));
		Step(2);
		MouseUp();
		Step();
		Ui(build.buttons.transform.Find("RotateRight").gameObject);
		GameObject built = build.dummy;
		Ui(build.buttons.transform.Find("Build").gameObject);
		Assert.Equal(1, build.beCount);
		Assert.Equal(1, build.baseElement[0].id);
		// One RotateRight turns the element 60 degrees, checked to 1 decimal place.
		Assert.Equal(60, build.baseElement[0].angle, 1);
		Assert.True((build.baseElement[0].pos - to).magnitude < 0.01f);
		Assert.True(built.transform.GetChild(0).gameObject.activeSelf);
		Assert.Null(build.dummy);
	}

	[Fact]
	public void KeysWorkInBaseAndBattleAndACustomKeyIsSetResetAndKept()
	{
		string d = NewData();
		// Registers an empty human map level so that the M key has a level to load.
		RegisterLevel(LoadingLevel.levelHumanMap, () => { });
		Load(d, () => Upgrades.GetParam(13).SetVal(1));
		PressKey(KeyCode.Q);
		Assert.True(shop.gameObject.activeSelf);
		Ui(shop, "Close");
		Ui(keysButton);
		Step();
		GameObject line = Sender("OnClickShortcut", 4);
		// The first pass sets G and then resets it to Q. The second pass sets G and keeps it for
		// the reload below.
		foreach (bool reset in new[] { true, false })
		{
			Ui(line);
			Ui(line);
			Assert.StartsWith("Press a new key", line.GetComponent<TextMesh>().text);
			PressKey(KeyCode.G);
			Assert.Equal("G  -  Mages guild", line.GetComponent<TextMesh>().text);
			if (!reset) break;
			Ui(keys, "Reset");
			Assert.Equal("Q  -  Mages guild", line.GetComponent<TextMesh>().text);
		}
		Ui(keys, "Close");

		// After reloading the same folder, Q no longer opens the shop but G does, so the binding
		// was saved.
		Load(d);
		PressKey(KeyCode.Q);
		Assert.False(shop.gameObject.activeSelf);
		PressKey(KeyCode.G);
		Assert.True(shop.gameObject.activeSelf);
		Ui(shop, "Close");
		PressKey(KeyCode.M);
		Assert.True(RunUntil(() => Application.loadedLevelName == LoadingLevel.levelHumanMap, 3));

		// The same folder in a battle: after the turn starts, P opens the scrolls window.
		BattleLevel.Load(d);
		BattleLevel.ClickUI(BattleLevel.startTurnButton);
		PressKey(KeyCode.P);
		Assert.True(BattleLevel.scrollsButton.GetComponent<UI_ScrollsWindow>().window.activeSelf);
	}

	[Fact]
	public void UnitsInTheBaseShowWhenClickedAndTheRaceAndArmyButtonsFollowThePlayer()
	{
		Load(NewData());
		Assert.True(baseOnly == null);
		Assert.False(unlockRace == null);
		Assert.True(skirmishInfo.activeSelf);
		Assert.False(skirmish.activeSelf);
		Unit u = All<Unit>()[0];
		BattleLevel.ClickUnit(u);
		Assert.True(BattleLevel.unitText.gameObject.activeSelf);
		Assert.Equal(u.GetText(), BattleLevel.unitText.text);
		ClickWorld(u.transform.position + new Vector3(20, 0, 0));
		Assert.False(BattleLevel.unitText.gameObject.activeSelf);
		Ui(raceButton);
		Assert.Equal((int)eRace.greenskin, Player.currentRace);

		// The second player has param 200 set, three more militia and a star on the first mission.
		// With these the checks flip: baseOnly stays, unlockRace is gone and the skirmish button
		// shows.
		Load(NewData(), () => { Upgrades.GetParam(200).SetVal(1); Player.AddUnitsCount(eUpgrade.human_Militia, 3); MissionManager.SetStars(MissionManager.instance.humanFirstMission, 1); });
		Assert.False(baseOnly == null);
		Assert.True(unlockRace == null);
		Assert.True(skirmish.activeSelf);
		Assert.False(skirmishInfo.activeSelf);
	}
}
