/*
 * Tests of scrolls, teleports, chests, the skirmish and the tutorial, played by clicks. Battle
 * saves a player made by the progress action into a new folder. It then loads a battle with a hero
 * and a militia plus the level's extras, and starts the turn. The static hero and mil point to
 * those units for the helpers. Scroll, Cast, Walk and Go mimic a user's clicks and then let time
 * run. PlayTutorial reads each shown text, matches it to a translation key and answers it as a
 * player would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static BattleExtrasLevels;
using static BattleLevel;
using Obj = UnityEngine.Object;

public class BattleExtrasTests : IDisposable
{
	/// <summary>
	/// xUnit disposes the test object after each test, so any logged engine error fails that test.
	/// </summary>
	public void Dispose() { Assert.Empty(EngineHost.errors); }
	static Unit hero, mil;

	/// <summary>
	/// The progress action edits the fresh player, and the result is saved to disk so the battle
	/// loads with it.
	/// </summary>
	static string Data(Action progress)
	{
		string d = Directory.CreateTempSubdirectory("game").FullName;
		EngineHost.FreshStart(d);
		Player.Init();
		progress?.Invoke();
		Player.SaveToDisk();
		return d;
	}

	static void Battle(Action progress, Action level)
	{
		Load(Data(progress), () =>
		{
			// The hero spawns at (6, 10) and the militia at (6, 9), both on the player's side,
			// before the level adds its own units.
			Build(false);
			hero = Spawn("Units/human/Unit_Hero1_1", 6, 10, eParty.player);
			mil = Spawn("Units/human/Unit_Militia_1", 6, 9, eParty.player);
			level();
		});
		ClickUI(startTurnButton);
	}

	static void Level(string name, Action build)
	{
		// FreshStart with no folder; the mission name is set before the level loads.
		EngineHost.FreshStart();
		EngineHost.RegisterLevel(name, build);
		Player.Init();
		Player.SetCurrentMission(name);
		EngineHost.LoadLevel(name);
	}

	static Unit Foe(int x, int y, string kind = "Melee_1") { return Spawn("Units/greenskin/Unit_" + kind, x, y, eParty.enemy); }

	static T[] All<T>() { return Obj.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

	/// <summary>
	/// Sorted left to right, so an index names an icon by its place on screen.
	/// </summary>
	static ScrollIcon[] Icons() { return All<ScrollIcon>().OrderBy(i => i.transform.position.x).ToArray(); }

	/// <summary>
	/// Only active scroll hexes with layer above 0 count as targets; layer-0 hexes show the area.
	/// Returns null when no target hex lies at that cell.
	/// </summary>
	static GameObject Hex(Vector3 at) { return Hexes("hexScroll").FirstOrDefault(h => h.activeInHierarchy && h.layer > 0 && Map.World2Cube(h.transform.position) == at); }

	static void Scroll(int icon)
	{
		if (FightManager.selected != hero) ClickUnit(hero);
		// An open window is closed first, so the next click always opens it fresh.
		if (Icons().Length > 0) ClickUI(scrollsButton);
		ClickUI(scrollsButton);
		ClickUI(Icons()[icon].gameObject);
	}

	static void Cast(int icon, Unit target) { Cast(icon, target.GetPos()); }

	static void Cast(int icon, Vector3 at)
	{
		Scroll(icon);
		// The first click marks the area and the second casts. The loop stops early once
		// ScrollManager is no longer busy.
		for (int i = 0; i < 2 && ScrollManager.Busy(); i++) ClickHex(Hex(at));
		EngineHost.RunFor(5);
	}

	static void NextTurn()
	{
		ClickUI(endTurnButton);
		// Waits up to 120 seconds for the enemies' turn to end.
		Assert.True(EngineHost.RunUntil(() => fight.newTurnWindow.activeSelf, 120));
		ClickUI(startTurnButton);
	}

	[Fact]
	public void TheHeroCastsFireRainAndStormFromTheStockOnTheEnemiesByClicks()
	{
		Unit foe = null, bow = null;
		Battle(() => { Player.GetScrolls().AddScroll(eScroll.fireRain, 1); Player.AddUpgrade(eUpgrade.human_ScrollCount); },
			() => { foe = Foe(8, 10); bow = Foe(9, 10, "Bow_1"); });
		Mission.GetScrolls().AddScroll(eScroll.storm, 1);
		int f = foe.GetHP(), b = bow.GetHP();
		ClickUnit(hero);
		ClickUI(scrollsButton);
		Assert.Equal(new[] { "1", "1" }, Icons().Select(i => i.text.text));
		ClickUI(Icons()[0].gameObject);
		Assert.StartsWith(Trl.Get("tScroll_7"), unitText.text);
		Assert.NotNull(Hex(bow.GetPos()));
		ClickHex(Hex(foe.GetPos()));
		// The first click on the foe shows six area hexes; the second click casts.
		Assert.Equal(6, Hexes("hexScroll").Count(h => h.activeInHierarchy && h.layer == 0));
		ClickHex(Hex(foe.GetPos()));
		Assert.True(EngineHost.RunUntil(() => bow.GetHP() < b, 10));
		EngineHost.RunFor(5);
		// Fire rain takes 15 from each foe, and the militia keeps its 60.
		Assert.Equal(new[] { f - 15, b - 15, 60 }, new[] { foe.GetHP(), bow.GetHP(), mil.GetHP() });
		Assert.Equal(-1, Mission.GetScrolls().GetScrollAmount(eScroll.fireRain));
		Assert.Empty(Icons());
		Cast(0, foe);
		// The storm then takes another 25 from each, 40 in all.
		Assert.Equal(new[] { f - 40, b - 40 }, new[] { foe.GetHP(), bow.GetHP() });
		Assert.Equal(0, Mission.GetScrolls().GetScrollAmount(eScroll.storm));
		ClickUI(scrollsButton);
		Assert.Empty(Icons());
	}

	[Fact]
	public void FreezeRageAndMindControlTurnTheClickedEnemyUntilTheCastsRunOut()
	{
		Unit a = null, b = null, c = null, boss = null;
		Battle(() =>
		{
			foreach (eScroll s in new[] { eScroll.freeze, eScroll.rage, eScroll.mindControl, eScroll.AttackDirect }) Player.GetScrolls().AddScroll(s, 1);
			Player.AddUpgrade(eUpgrade.human_ScrollCount);
			Player.AddUpgrade(eUpgrade.human_ScrollCount);
		}, () => { a = Foe(9, 8); b = Foe(9, 10); c = Foe(8, 11); boss = Foe(7, 12, "Hero1_1"); });
		Vector3 at = a.GetPos();
		Cast(1, a);
		Assert.False(a.CanDoSomething());
		Scroll(0);
		Assert.Null(Hex(boss.GetPos()));
		// One click on b's hex casts the next scroll. As each single scroll is spent, index 0
		// names the next: b turns to rage and c to the player.
		ClickHex(Hex(b.GetPos()));
		Cast(0, c);
		Assert.Equal(new[] { eParty.rage, eParty.player }, new[] { b.party, c.party });
		Scroll(0);
		// A further cast in the same turn is refused and leaves nothing pending.
		Assert.Contains(Trl.Get("tCantCastInThisTurn"), unitText.text);
		Assert.False(ScrollManager.Busy());
		NextTurn();
		// The frozen foe has not moved and acts again next turn; index 0 then deals 40.
		Assert.Equal(at, a.GetPos());
		Assert.True(a.CanDoSomething());
		int hp = a.GetHP();
		Cast(0, a);
		Assert.Equal(hp - 40, a.GetHP());
	}

	[Fact]
	public void PotionsAndBuffsChangeAFriendForTheirTurns()
	{
		Battle(() =>
		{
			foreach (eScroll s in new[] { eScroll.weaponDamage50, eScroll.shield_50, eScroll.healing_50, eScroll.haste_3, eScroll.reg_5 }) Player.GetScrolls().AddScroll(s, 1);
			Player.AddUpgrade(eUpgrade.human_ScrollCount);
			Player.AddUpgrade(eUpgrade.human_ScrollCount);
		}, () => Foe(20, 20));
		Scroll(2);
		Assert.Contains(Trl.GetFormat("tNoTargetInRange", 4), unitText.text);
		// 60 - 30 leaves the militia at 30; the next turn brings it to 35.
		mil.Hit(30, null);
		float armour = mil.GetArmorMul(null);
		Cast(0, mil);
		Cast(0, mil);
		Cast(2, mil);
		// Attack goes from 5 to 7 and the armour multiplier is halved. Both return to their base
		// values two turns later.
		Assert.Equal(new[] { 7f, armour / 2 }, new[] { mil.GetAttack(), mil.GetArmorMul(null) });
		NextTurn();
		Assert.Equal(35, mil.GetHP());
		Cast(1, mil);
		Assert.Equal(15, mil.MoveRange());
		Cast(0, mil);
		Assert.Equal(60, mil.GetHP());
		NextTurn();
		Assert.Equal(7f, mil.GetAttack());
		NextTurn();
		Assert.Equal(new[] { 5f, armour }, new[] { mil.GetAttack(), mil.GetArmorMul(null) });
	}

	[Fact]
	public void ASpawnScrollRaisesPlayerUnitsOnEmptyGroundAndAMissClickCancels()
	{
		Battle(() => Player.GetScrolls().AddScroll(eScroll.spawn_Skeletons, 1), () => Foe(14, 10));
		Scroll(0);
		Assert.Null(Hex(mil.GetPos()));
		// A click on a cell that is not a target cancels the cast.
		EngineHost.ClickWorld(Map.Cube2World(C(12, 16)));
		Assert.False(ScrollManager.Busy());
		Scroll(0);
		// Clicking the icon again also cancels.
		ClickUI(Icons()[0].gameObject);
		Assert.False(ScrollManager.Busy());
		Cast(0, C(7, 9));
		Unit s = UnitManager.GetUnitAt(C(7, 9));
		Assert.Equal(eParty.player, s.party);
		Assert.Equal(Trl.Get("Skeletons"), s.uName);
	}

	/// <summary>
	/// Returns null when the slot opens no confirm window.
	/// </summary>
	static TeleportConfirmWindow OpenSlot(Teleport t)
	{
		EngineHost.ClickWorld(t.transform.position);
		ClickUI(All<UI_UnitSlot>()[0].gameObject);
		return All<TeleportConfirmWindow>().FirstOrDefault();
	}

	[Fact]
	public void AUnitOfTheArmyComesThroughATeleportForMissionGold()
	{
		Teleport t = null;
		Battle(() => Player.AddUpgrade(eUpgrade.human_ArmySize), () => { Foe(14, 10); t = AddTeleport(4, 12); });
		TeleportEffects fx = t.GetComponent<TeleportEffects>();
		Assert.True(fx.mainEffect.activeSelf && fx.effect[0].activeSelf && !fx.effect[1].activeSelf);
		TeleportConfirmWindow w = OpenSlot(t);
		UI_UnitSlot slot = All<UI_UnitSlot>().Single();
		Assert.Equal("1", slot.counter.GetComponent<TextMesh>().text);
		Assert.EndsWith("\n10", slot.uStats.text);
		Assert.Equal(Trl.GetFormat("tTeleportConfirm", slot.uName.text, 10), w.text.text);
		ClickUI(w.transform.Find("Yes").gameObject);
		EngineHost.RunFor(2);
		Unit u = UnitManager.GetUnitAt(C(4, 12));
		// One militia comes through for 10 mission gold (0 to -10). Capacity falls to 0 and both
		// the window and the main effect close.
		Assert.Equal(new object[] { Trl.Get("Militia"), eParty.player, -10, 0, false, false }, new object[] { u.uName, u.party, Mission.gold, Teleport.GetCapacity(), tpWindow.activeSelf, fx.mainEffect.activeSelf });
	}

	[Fact]
	public void ATeleportSendsOnlyTheUnitsTheArmyHasAndTheCheapUpgradeHalvesItsCost()
	{
		Teleport t = null, t2 = null;
		Battle(() => { Player.AddUpgrade(eUpgrade.human_ArmySize); Player.AddUpgrade(eUpgrade.human_ArmySize); Player.AddUpgrade(eUpgrade.cheapTeleport); },
			() => { Foe(14, 10); t = AddTeleport(4, 12); t2 = AddTeleport(3, 14); });
		ClickUI(OpenSlot(t).transform.Find("Yes").gameObject);
		// The cheap upgrade halves the cost to 5. The two army-size upgrades leave 1 more use, yet
		// the second teleport's slot shows 0 units and opens no confirm window.
		Assert.Equal(new[] { -5, 1 }, new[] { Mission.gold, Teleport.GetCapacity() });
		Assert.Null(OpenSlot(t2));
		Assert.Equal("0", All<UI_UnitSlot>()[0].counter.GetComponent<TextMesh>().text);
	}

	[Fact]
	public void AUnitStoppingOnAChestTakesItsGoldAndScrollsForTheHero()
	{
		Chest c = null;
		Battle(null, () => { Foe(14, 10); c = AddChest(8, 8, eScroll.fireRain, 2, eScroll.none, 0, 150); });
		UI_Chest w = All<UI_Chest>()[0];
		Walk(mil, C(8, 8));
		Assert.True(UI_Chest.IsVisible());
		// The first icon is hidden, and the other two read "2x" and "150".
		Assert.Equal(new[] { false, true, true }, w.icon.Select(i => i.gameObject.activeSelf));
		Assert.Equal(new[] { "2x", "150" }, w.text.Skip(1).Select(x => x.text));
		Assert.Equal(new[] { 150, 2 }, new[] { Mission.gold, Mission.GetScrolls().GetScrollAmount(eScroll.fireRain) });
		// The chest is destroyed, and the ingame UI hides while the chest window shows.
		Assert.False(c || fight.ingameUI.activeSelf);
		ClickUI(w.window.transform.Find("Close").gameObject);
		Assert.True(fight.ingameUI.activeSelf && !UI_Chest.IsVisible());
		ClickUnit(hero);
		ClickUI(scrollsButton);
		Assert.Equal("2", Icons().Single().text.text);
	}

	[Fact]
	public void AChestOpensOnlyForAUnitStoppingOnItsHexAndListsEveryItem()
	{
		Chest c = null;
		Battle(null, () => { Foe(14, 10); c = AddChest(7, 10, eScroll.rage, 1, eScroll.healing_50, 3, 40); });
		Walk(mil, C(7, 9));
		// Stopping next to the chest does not open it.
		Assert.True(c && !UI_Chest.IsVisible());
		Walk(hero, C(7, 10));
		Assert.True(UI_Chest.IsVisible());
		Assert.Equal(new[] { "1x", "3x", "40" }, All<UI_Chest>()[0].text.Select(x => x.text));
		Assert.Equal(3, Mission.GetScrolls().GetScrollAmount(eScroll.healing_50));
	}

	[Fact]
	public void ASkirmishSpawnsARandomArmyAndTheHeroAtATeleportAndEndsInVictory()
	{
		Level("Skirmish", SkirmishLevel);
		Assert.True(EngineHost.RunUntil(() => hero = UnitManager.GetUnits(eParty.player)?.FirstOrDefault(), 10));
		GameObject start = Obj.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Single(g => g.name.StartsWith("SKIRMISH_ENEMY_"));
		Teleport t = start.GetComponent<SkirmishTeleports>().teleports[0];
		EngineHost.RunFor(1);
		Assert.False(start);
		Unit[] foes = UnitManager.GetUnits(eParty.enemy);
		// The enemy army has 12 units, one of them a hero, and the teleport capacity reads 7.
		Assert.Equal(new object[] { true, 12, 1, 7 }, new object[] { hero.hero, foes.Length, foes.Count(u => u.hero), Teleport.GetCapacity() });
		Assert.Equal(Map.World2Cube(t.transform.position), hero.GetPos());
		Assert.All(foes, u => Assert.Equal(eRace.greenskin, u.race));
		ClickUI(startTurnButton);
		foreach (Unit u in foes) u.Hit(1000, null);
		Assert.True(EngineHost.RunUntil(() => UI_Victory.shown, 10));
		EngineHost.RunFor(5);
		Assert.Equal(Trl.Get("tVictoryMsg") + "\n\n" + Trl.GetFormat("tRewardGoldGems", 150, "1 x 10 = 10", 0), victoryText.text);
		// The reward text lists 150 and "1 x 10 = 10"; the player ends with 160 gold.
		Assert.Equal(160, Player.GetGold());
	}

	[Fact]
	public void ASkirmishEndsInDefeatWhenTheHeroFalls()
	{
		Level("Skirmish", SkirmishLevel);
		// Waits until the hero exists and is ready before it falls.
		Assert.True(EngineHost.RunUntil(() => (hero = UnitManager.GetUnits(eParty.player)?.FirstOrDefault()) && hero.IsReady(), 10));
		hero.Hit(1000, null);
		Assert.True(EngineHost.RunUntil(() => UI_Victory.shown, 15));
		Assert.Equal(Trl.Get("tDefeatMsg"), victoryText.text);
	}

	/// <summary>
	/// Waits up to 30 seconds until the hex selection returns or no unit is selected, then runs 1
	/// second more.
	/// </summary>
	static void Wait() { EngineHost.RunUntil(() => fight.hexSelect.activeSelf || !FightManager.selected, 30); EngineHost.RunFor(1); }

	/// <summary>
	/// The first click chooses the hex and the second confirms it.
	/// </summary>
	static void Click2(GameObject h) { ClickHex(h); ClickHex(h); Wait(); }

	/// <summary>
	/// First throws if the target cell is not among the move hexes.
	/// </summary>
	static void Walk(Unit u, Vector3 to) { ClickUnit(u); Click2(Hexes("hexMove").First(g => Map.World2Cube(g.transform.position) == to)); }

	// as a user plays: attack an enemy in reach, else walk towards the place
	static void Go(Unit u, Vector3 to)
	{
		if (!u.CanDoSomething()) return;
		ClickUnit(u);
		if (Hexes("hexAttack").Length == 0)
		{
			GameObject h = Hexes("hexMove").OrderBy(g => (g.transform.position - to).sqrMagnitude).FirstOrDefault();
			// Moves only if the nearest move hex is closer to the target than the unit already is.
			if (h && (h.transform.position - to).sqrMagnitude < (u.transform.position - to).sqrMagnitude) Click2(h);
		}
		// Attacks when an enemy is in reach at the start or after the move.
		if (Hexes("hexAttack").Length > 0) Click2(Hexes("hexAttack")[0]);
	}

	static void EndTurn()
	{
		ClickUI(endTurnButton);
		// Also stops on victory, since the last enemy turn may never come.
		EngineHost.RunUntil(() => fight.newTurnWindow.activeSelf || UI_Victory.shown, 120);
	}

	static List<string> PlayTutorial(Func<string, bool> stop)
	{
		Tutorial t = tutorial;
		List<string> seen = new List<string>();
		// At most 300 half-second rounds, ending on victory or when stop accepts a key.
		for (int g = 0; g < 300 && !UI_Victory.shown; g++)
		{
			EngineHost.RunFor(0.5f);
			string m = Message.IsVisible() ? messageText.text : "";
			// Range(3, 8) gives 3 to 10. The open dialogue's text wins over the message, and a
			// null key means no text matched.
			string k = Enumerable.Range(3, 8).SelectMany(i => new[] { "tDT_" + i, "tMT_" + i, "tMT_" + i + "A", "tMT_" + i + "B" }).FirstOrDefault(x => Trl.Get(x) == (Dialogue.IsOpen() ? dialogue.text.text : m));
			if (k != null && !seen.Contains(k)) seen.Add(k);
			if (k != null && stop(k)) break;
			if (fight.newTurnWindow.activeSelf) ClickUI(startTurnButton);
			else if (Dialogue.IsOpen()) ClickUI(dialogue.gameObject);
			else if (k == "tMT_3A") ClickUnit(t.unit[0]);
			else if (k == "tMT_3B") Go(t.unit[0], t.point[1].position);
			else if (k == "tMT_4") EndTurn();
			else if (k == "tMT_7" || k == "tMT_6")
			{
				if (k == "tMT_7") { Go(t.unit[0], t.point[1].position); Go(t.unit[2], t.point[2].position); }
				else Go(t.unit[1], t.point[0].position);
				EngineHost.RunFor(1.5f);
				if (Message.IsVisible()) EndTurn();
			}
			else if (k != null)
			{
				// Any other key: each living player unit goes for its nearest enemy, and the turn
				// ends if enemies remain.
				foreach (Unit u in UnitManager.GetUnits(eParty.player))
				{
					Unit[] en = UnitManager.GetUnits(eParty.enemy);
					if (en != null && u.IsAlive()) Go(u, en.OrderBy(x => Map.Distance(x.GetPos(), u.GetPos())).First().transform.position);
				}
				if (UnitManager.CountUnits(eParty.enemy) > 0) EndTurn();
			}
		}
		return seen;
	}

	[Fact]
	public void TheTutorialLeadsThroughItsStepsToItsEnd()
	{
		Level(LoadingLevel.levelTutorial, TutorialLevel);
		List<string> seen = PlayTutorial(k => false);
		// Keys in the order first seen; step 7 comes before step 6.
		Assert.Equal("tDT_3 tMT_3A tMT_3B tDT_4 tMT_4 tDT_5 tMT_5 tDT_7 tMT_7 tDT_6 tMT_6 tDT_8 tMT_8 tDT_9 tMT_9 tDT_10 tMT_10", string.Join(" ", seen));
		Assert.Equal(Trl.Get("tEndTutorial"), victoryText.text);
		Assert.True(!tutorial.unit[0].gameObject.activeSelf && tutorial.unit[3].IsAlive());
		// Reloads from the saved folder to check that the finished tutorial was stored.
		EngineHost.FreshStart(Application.persistentDataPath);
		Assert.True(Player.IsTutorialFinished());
	}

	[Fact]
	public void TheTutorialStartsAgainWhenItsMilitiaFalls()
	{
		Level(LoadingLevel.levelTutorial, TutorialLevel);
		Tutorial first = tutorial;
		// Stops at tMT_5 and then fells the militia. Clicking the defeat dialogue replaces the
		// Tutorial and resets the turn to 0.
		PlayTutorial(k => k == "tMT_5");
		first.unit[0].Hit(1000, null);
		Assert.True(EngineHost.RunUntil(() => dialogue.text.text == Trl.Get("tTutorialDefeat") && Dialogue.IsOpen(), 5));
		ClickUI(dialogue.gameObject);
		Assert.True(EngineHost.RunUntil(() => !first, 5));
		Assert.Equal(new object[] { 0, true, false }, new object[] { Mission.turn, Tutorial.tutorial, UI_Victory.shown });
	}
}
