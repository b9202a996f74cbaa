/*
 * Drives whole battles through the game's UI and engine loop. Each test loads a battle level and
 * places units or scene objects in a builder callback. It then clicks units, hexes and buttons as
 * a player would, and steps the engine until animations or AI turns settle. Finally it checks
 * positions, HP, soldier counts and texts. Clicking a target hex once shows a preview and clicking
 * it again commits, and Idle or EndTurn must follow a committed action so the next assertion sees
 * its outcome.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// Read again on each use, so it follows whichever level was loaded last, even when one test
	/// calls Level several times.
	/// </summary>
	static FightManager F => BattleLevel.fight;
	/// <summary>
	/// Cube coordinates keep x + y + z = 0, so (6, 9) becomes (6, 9, -15); every position
	/// comparison in the tests uses this form.
	/// </summary>
	static Vector3 C(int x, int y) => new Vector3(x, y, -x - y);
	static Unit At(int x, int y) => UnitManager.GetUnitAt(C(x, y));
	/// <summary>
	/// The u &amp;&amp; check skips units Unity has already destroyed; First throws when no live
	/// unit has the name.
	/// </summary>
	static Unit Named(string n) => UnitManager.GetAllUnits().First(u => u && u.uName == n);
	static Unit Put(string path, int x, int y, eParty p = eParty.player) => BattleLevel.Spawn("Units/" + path, x, y, p);
	static GameObject Hex(string tag, Unit u) => HexAt(tag, u.GetPos());
	/// <summary>
	/// Returns the marker with this tag that stands on cube position p, or null when that hex is
	/// not marked, which tests use to assert a hex is not offered.
	/// </summary>
	static GameObject HexAt(string tag, Vector3 p) => BattleLevel.Hexes(tag).FirstOrDefault(h => Map.World2Cube(h.transform.position) == p);
	static void Start() => BattleLevel.ClickUI(BattleLevel.startTurnButton);


	// the battle level with other units (and extra scene objects); the player's turn started
	static void Level(Action build, bool start = true)
	{
		// The builder runs inside Load's callback after BattleLevel.Build(false); with start false
		// the new-turn window stays open, so a test can add Saved units before the first turn.
		BattleLevel.Load(null, () => { BattleLevel.Build(false); build(); });
		if (start) Start();
	}

	// a unit as a saved mission brings it back (wounded, with scroll effects)
	static Unit Saved(string path, int x, int y, eParty p, int hp, string scrolls = "0")
	{
		Vector3 w = Map.Cube2World(C(x, y));
		// HP comes first, so the unit can be created wounded; the world position is stored times
		// ten and truncated to an int, and the scrolls field follows the unit path.
		Unit.CreateUnitFromString(hp + "@-1@" + (int)p + "@" + (int)(w.x * 10) + "@0@" + (int)(w.z * 10) + "@0@Units/" + path + "@" + scrolls);
		// Creation is not immediate: wait up to 5 for a ready unit on the hex, failing the test
		// otherwise.
		Assert.True(EngineHost.RunUntil(() => At(x, y) && At(x, y).IsReady(), 5));
		return At(x, y);
	}

	static void Idle()
	{
		// Returns once the selection marker shows again or nothing is selected, giving up after 20
		// without failing, then runs 2 more so the last step settles.
		EngineHost.RunUntil(() => F.hexSelect.activeSelf || !FightManager.selected, 20);
		EngineHost.RunFor(2);
	}

	static void Twice(GameObject h)
	{
		// The first click previews the path or target and the second commits it, so one call
		// performs one complete move or action.
		BattleLevel.ClickHex(h);
		BattleLevel.ClickHex(h);
		Idle();
	}

	// select, click the target's attack hex (the preview), click again; returns the preview
	static string Attack(Unit a, Unit t)
	{
		BattleLevel.ClickUnit(a);
		GameObject h = Hex("hexAttack", t);
		BattleLevel.ClickHex(h);
		// The preview text must be read before the second click commits the attack.
		string preview = BattleLevel.infoText.text;
		Assert.True(BattleLevel.infoText.gameObject.activeSelf);
		BattleLevel.ClickHex(h);
		Idle();
		return preview;
	}

	static void EndTurn()
	{
		BattleLevel.ClickUI(BattleLevel.endTurnButton);
		// Waits up to 120 for the next turn's window, or for the result screen when the AI turn
		// ends the battle.
		Assert.True(EngineHost.RunUntil(() => F.newTurnWindow.activeSelf || UI_Victory.shown, 120));
	}

	[Fact]
	public void StartingABattleReadsTheMapPlacesTheUnitsAndOpensThePlayersTurn()
	{
		BattleLevel.Load();
		Assert.Equal(eMapObject.forest, Map.Get(C(3, 2)));
		Assert.Equal(eMapObject.road, Map.Get(C(11, 5)));
		Assert.Equal(eMapObject.water, Map.Get(C(14, 2)));
		Assert.Equal(eMapObject.noMove, Map.Get(C(19, 6)));
		Assert.Equal(eMapObject.noMoveNoShoot, Map.Get(C(19, 16)));
		Assert.Equal(eMapObject.empty, Map.Get(C(6, 9)));
		Assert.Equal(eMapObject.noMove, Map.Get(C(0, 9)));
		// The loaded level holds five units, and the turn stays 0 until the start-turn button is
		// clicked.
		Assert.Equal(5, UnitManager.CountAllUnits());
		Assert.Equal("Militia", At(6, 9).uName);
		Assert.Equal("Goblin archers", At(14, 10).uName);
		Assert.Equal(eParty.enemy, At(14, 10).party);
		Assert.Equal(60, At(6, 9).GetHP());
		Assert.True(F.newTurnWindow.activeSelf);
		Assert.False(F.ingameUI.activeSelf);
		Assert.Equal(0, Mission.turn);
		Start();
		Assert.Equal(1, Mission.turn);
		Assert.False(F.newTurnWindow.activeSelf);
		Assert.True(F.ingameUI.activeSelf);
		Assert.Empty(EngineHost.errors);

		// With the map texture removed, (3, 2) reads empty where it was forest, while (24, 9)
		// still reads noMove, and loading raises no errors.
		BattleLevel.Load(null, () => { BattleLevel.Build(); GameObject.Find("Map").GetComponent<Map>().tex = null; });
		Assert.Equal(eMapObject.empty, Map.Get(C(3, 2)));
		Assert.Equal(eMapObject.noMove, Map.Get(C(24, 9)));
		Assert.True(F.newTurnWindow.activeSelf);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void SelectingAUnitShowsItsTextAndMarksItsHexes()
	{
		Level(() => { Put("human/Unit_Crossbow_1", 5, 10); Put("human/Unit_Militia_1", 5, 12); Put("greenskin/Unit_Melee_1", 8, 10, eParty.enemy); });
		Unit bow = At(5, 10), mil = At(5, 12), enemy = At(8, 10);
		BattleLevel.ClickUnit(bow);
		Assert.Equal(bow, FightManager.selected);
		// Damage 30 is the figure the shield test expands as 6 * 5.
		Assert.Equal("Crossbowmen\nLv 1   HP 48\nDamage 30\nRange 4", BattleLevel.unitText.text);
		Assert.Contains("Move or shoot", BattleLevel.unitInfo.text);
		// An attack hex named A needs no move first; here the crossbow shoots from where it
		// stands.
		Assert.Equal("A", Hex("hexAttack", enemy).name);
		Assert.NotEmpty(BattleLevel.Hexes("hexMove"));
		// Counts the active range markers; with range 4 there can't be more than the hexes within
		// distance 4 that Map.Area(4) gives.
		int range = ((GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject))).Count(g => g.name == "HexRange(Clone)" && g.activeSelf);
		Assert.InRange(range, 20, Map.Area(4));
		BattleLevel.ClickUnit(mil);
		Assert.StartsWith("Militia", BattleLevel.unitText.text);
		Assert.Equal("", BattleLevel.unitInfo.text);
		// A melee unit's attack hex is instead named "x;y" after the hex it would step to, and
		// that hex must touch the enemy.
		string[] from = Hex("hexAttack", enemy).name.Split(';');
		Assert.Equal(1, Map.Distance(C(int.Parse(from[0]), int.Parse(from[1])), enemy.GetPos()));
		// Clicking an empty hex far from any unit clears the selection and hides the unit text.
		EngineHost.ClickWorld(Map.Cube2World(C(15, 20)));
		Assert.Null(FightManager.selected);
		Assert.False(BattleLevel.unitText.gameObject.activeSelf);
		BattleLevel.ClickUnit(enemy);
		Assert.StartsWith("Goblins", BattleLevel.unitText.text);
		Assert.NotEmpty(BattleLevel.Hexes("hexAttack"));
		// An enemy's reach is still shown, but its markers are not on the hex layer.
		Assert.All(BattleLevel.Hexes("hexAttack"), h => Assert.NotEqual(LayerMask.NameToLayer("hex"), h.layer));
	}

	[Fact]
	public void MovingWalksThePathPayingItsCostStopsInTheZoneOfControlAndUndoes()
	{
		Level(() => { Put("human/Unit_Militia_1", 6, 9); Put("greenskin/Unit_Melee_1", 10, 9, eParty.enemy); });
		Unit mil = At(6, 9);
		BattleLevel.ClickUnit(mil);
		GameObject h = HexAt("hexMove", C(9, 8));
		BattleLevel.ClickHex(h);
		Assert.True(F.arrowMoveEnd.activeSelf);
		// The first click only draws the path: three arrows for the three steps from (6, 9) to (9,
		// 8) plus the end marker, and the unit has not moved yet.
		Assert.Equal(3, F.arrowMove.Count(a => a.activeSelf));
		Assert.Equal(C(6, 9), mil.GetPos());
		BattleLevel.ClickHex(h);
		Idle();
		Assert.Equal(C(9, 8), mil.GetPos());
		// Three hexes at a cost of 2 each leave 12 - 6 = 6.
		Assert.Equal(12 - 3 * 2, mil.MoveRange());
		Assert.True(BattleLevel.undoButton.activeSelf);
		// Undo restores both the position and the full move range, then hides the button.
		BattleLevel.ClickUI(BattleLevel.undoButton);
		Assert.Equal(C(6, 9), mil.GetPos());
		Assert.Equal(12, mil.MoveRange());
		Assert.False(BattleLevel.undoButton.activeSelf);

		BattleLevel.ClickUnit(mil);
		// (9, 9) touches the goblin at (10, 9); entering its zone of control ends movement, so the
		// range drops to 0 and no move hexes remain.
		Twice(HexAt("hexMove", C(9, 9)));
		Assert.Equal(C(9, 9), mil.GetPos());
		Assert.Equal(0, mil.MoveRange());
		Assert.Empty(BattleLevel.Hexes("hexMove"));
		// Already adjacent, the militia attacks without moving, so the hex is named A.
		Assert.Equal("A", Hex("hexAttack", At(10, 9)).name);

		// a hex marked as a lift where no lift stands
		Level(() =>
		{
			Put("human/Unit_Militia_1", 6, 9);
			// Marks (7, 9) as a lift with no lift object; the walk across it to (8, 9) must still
			// finish without engine errors.
			MapElement liftHex = BattleLevel.Obj("LiftHex").AddComponent<MapElement>();
			liftHex.mapObject = eMapObject.lift;
			liftHex.transform.position = Map.Cube2World(C(7, 9));
		});
		BattleLevel.ClickUnit(At(6, 9));
		Twice(HexAt("hexMove", C(8, 9)));
		Assert.NotNull(At(8, 9));
		Assert.Empty(EngineHost.errors);

		// the undo of the previous move waits while the unit walks again
		Level(() => { Put("human/Unit_Militia_1", 6, 9); Put("greenskin/Unit_Melee_1", 20, 20, eParty.enemy); });
		mil = At(6, 9);
		BattleLevel.ClickUnit(mil);
		Twice(HexAt("hexMove", C(7, 9)));
		BattleLevel.ClickUnit(mil);
		h = HexAt("hexMove", C(9, 9));
		// Both clicks start the walk from (7, 9) to (9, 9), and undo is clicked before the walk
		// ends.
		BattleLevel.ClickHex(h);
		BattleLevel.ClickHex(h);
		BattleLevel.ClickUI(BattleLevel.undoButton);
		Idle();
		// The undo clicked mid-walk does not stop it: the unit ends at (9, 9) with 12 - 3 * 3 = 3
		// left, and the next undo reverts only the second walk, back to (7, 9).
		Assert.Equal(C(9, 9), mil.GetPos());
		Assert.Equal(12 - 3 * 3, mil.MoveRange());
		BattleLevel.ClickUI(BattleLevel.undoButton);
		Assert.Equal(C(7, 9), mil.GetPos());
	}

	[Fact]
	public void AMeleeAttackStrikesWithItsThreeFrontSoldiersAsPreviewed()
	{
		Level(() => { Put("human/Unit_Militia_1", 6, 9); Put("greenskin/Unit_Melee_1", 7, 9, eParty.enemy); });
		Unit mil = At(6, 9), gob = At(7, 9);
		Assert.Equal(6, mil.count);
		// The preview matches the outcome: 90 - 15 = 75 HP, and the goblins drop to 8 men.
		Assert.Equal("Attack result\nHP: -15\nMen: -1", Attack(mil, gob));
		Assert.Equal(75, gob.GetHP());
		Assert.Equal(8, gob.count);
		// After attacking, the militia can do nothing more and the goblins are no longer offered
		// as a target.
		Assert.False(mil.CanDoSomething());
		Assert.Null(Hex("hexAttack", gob));
	}

	[Fact]
	public void ShieldsStopMissilesArmourStopsBladesAndHeightHelpsArchers()
	{
		Level(() =>
		{
			GameObject hill = BattleLevel.Obj("Hill", null, "ground");
			// A collider raised 2 above the crossbow's hex lifts it, which produces the +20%
			// height line in the preview.
			hill.transform.position = Map.Cube2World(C(5, 10)) + Vector3.up * 2;
			hill.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
			Put("human/Unit_Crossbow_1", 5, 10); Put("human/Unit_Militia_1", 7, 10); Put("greenskin/Unit_Shield_1", 8, 10, eParty.enemy);
		});
		Unit bow = At(5, 10), mil = At(7, 10), shield = At(8, 10);
		BattleLevel.ClickUnit(bow);
		BattleLevel.ClickHex(Hex("hexAttack", shield));
		Assert.Equal("Attack result\nShield: -30%\nHeight: +20%\nHP: -25\nMen: -2", BattleLevel.infoText.text);
		BattleLevel.ClickHex(Hex("hexAttack", shield));
		// HP stays 90 while the missile flies; the damage lands only when it arrives.
		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectsOfType(typeof(Missile)).Length > 0, 5));
		Assert.Equal(90, shield.GetHP());
		Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectsOfType(typeof(Missile)).Length == 0 && shield.HP < 65, 10));
		// 30 damage times 0.7 for the shield and 1.2 for height is 25.2, leaving 64.8; the preview
		// rounds it to -25.
		Assert.Equal(90 - 6 * 5 * 0.7f * 1.2f, shield.HP, 3);
		Idle();
		Assert.Equal("Attack result\nShield: -10%\nHP: -14\nMen: -1", Attack(mil, shield));
		// The militia's 15 times 0.9 for the shield is 13.5, taken on top of the earlier 25.2.
		Assert.Equal(90 - 25.2f - 13.5f, shield.HP, 3);
	}

	[Fact]
	public void ACavalryChargeIgnoresArmourAndPikesBreakIt()
	{
		Level(() =>
		{
			Put("human/Unit_Calvary_1", 5, 13); Put("greenskin/Unit_Orc_1", 8, 13, eParty.enemy);
			Put("human/Unit_Calvary_1", 3, 17); Put("human/Unit_Pikeman_1", 4, 17, eParty.enemy);
			Put("human/Unit_Pikeman_1", 3, 20); Put("greenskin/Unit_Wolf_1", 4, 20, eParty.enemy);
		});
		Unit cav = At(5, 13), orc = At(8, 13), pikes = At(4, 17), wolf = At(4, 20);
		// The charging cavalry ends at (7, 13) beside the orc, and +120% turns its 18 damage into
		// 18 × 2.2 = 39.6, shown as -40.
		Assert.Equal("Attack result\nCharge: +120%\nHP: -40\nMen: -2", Attack(cav, orc));
		Assert.Equal(C(7, 13), cav.GetPos());
		Assert.Equal(126 - 18 * 2.2f, orc.HP, 3);
		// Against pikes the cavalry's damage is cut instead: 18 × 0.3 × 0.9 = 4.86, shown as -5,
		// with no men lost.
		Assert.Equal("Attack result\nShield: -10%\nPikes: -70%\nHP: -5", Attack(At(3, 17), pikes));
		Assert.Equal(90 - 18 * 0.3f * 0.9f, pikes.HP, 3);
		// Pikemen attacking the wolves double their 12 damage, less 20% for the shield: 12 × 2 ×
		// 0.8 = 19.2.
		Assert.Equal("Attack result\nShield: -20%\nPikes: +100%\nHP: -19\nMen: -1", Attack(At(3, 20), wolf));
		Assert.Equal(90 - 12 * 2 * 0.8f, wolf.HP, 3);

		// an undone move leaves no charge behind
		Level(() => { Put("human/Unit_Calvary_1", 5, 13); Put("greenskin/Unit_Orc_1", 6, 13, eParty.enemy); });
		cav = At(5, 13);
		BattleLevel.ClickUnit(cav);
		// The move to (7, 11) is undone, so the cavalry attacks from its start hex and the preview
		// must carry no charge bonus.
		Twice(HexAt("hexMove", C(7, 11)));
		Assert.Equal(C(7, 11), cav.GetPos());
		BattleLevel.ClickUI(BattleLevel.undoButton);
		Assert.DoesNotContain("Charge", Attack(cav, At(6, 13)));
	}

	[Fact]
	public void AHealerHealsAWoundedFriendAndTwoHalfUnitsJoin()
	{
		Level(() => { Put("human/Unit_HealerP_1", 5, 10); Put("human/Unit_Militia_1", 4, 14); });
		Unit healer = At(5, 10), full = At(4, 14);
		// Saved with 16 HP, the crossbow unit is wounded and so a heal target, while the full-HP
		// militia is not.
		Unit bow = Saved("human/Unit_Crossbow_1", 7, 10, eParty.player, 16);
		Unit a = Saved("human/Unit_Militia_1", 4, 13, eParty.player, 30), b = Saved("human/Unit_Militia_1", 5, 13, eParty.player, 30);
		// Half HP gives half the men: 30 HP holds 3 where 60 holds 6.
		Assert.Equal(3, a.count);
		BattleLevel.ClickUnit(healer);
		Assert.Equal("A", Hex("hexHeal", bow).name);
		Assert.Null(Hex("hexHeal", full));
		BattleLevel.ClickHex(Hex("hexHeal", bow));
		Assert.True(F.arrowHeal.activeSelf);
		BattleLevel.ClickHex(Hex("hexHeal", bow));
		Idle();
		// The heal adds 30 HP and uses up the healer's turn.
		Assert.Equal(16 + 30, bow.GetHP());
		Assert.False(healer.CanDoSomething());

		BattleLevel.ClickUnit(a);
		Assert.NotNull(Hex("hexJoin", b));
		Assert.Null(Hex("hexJoin", full));
		BattleLevel.ClickHex(Hex("hexJoin", b));
		Assert.Equal("Merge the two units into one.", BattleLevel.infoText.text);
		BattleLevel.ClickHex(Hex("hexJoin", b));
		// Joining destroys the selected unit a and merges it into b: 3 + 3 men and 30 + 30 HP, on
		// b's hex (5, 13).
		EngineHost.RunFor(1);
		Assert.False(a);
		Assert.Equal(6, b.count);
		Assert.Equal(60, b.GetHP());
		Assert.Equal(b, At(5, 13));
		Assert.Null(At(4, 13));
	}

	[Fact]
	public void AtTheEndOfTheTurnRageFriendAndEnemyUnitsMoveAndAttack()
	{
		Level(() =>
		{
			Put("human/Unit_Militia_1", 6, 9); Put("greenskin/Unit_heavyOrc_1", 10, 9, eParty.enemy);
			Put("human/Unit_Militia_1", 14, 9, eParty.friend); Put("greenskin/Unit_Orc_1", 10, 13, eParty.rage);
		});
		Unit mil = At(6, 9), orc = At(10, 9), friend = At(14, 9), rage = At(10, 13);
		// The end-turn button hides while the other sides act, and the enemy banner must appear
		// before the new-turn window does.
		BattleLevel.ClickUI(BattleLevel.endTurnButton);
		Assert.False(BattleLevel.endTurnButton.activeSelf);
		Assert.True(EngineHost.RunUntil(() => F.enemyTurnText.gameObject.activeSelf && F.enemyTurnText.text.StartsWith("Enemy"), 30));
		Assert.True(EngineHost.RunUntil(() => F.newTurnWindow.activeSelf, 60));
		Assert.NotEqual(C(14, 9), friend.GetPos());
		Assert.NotEqual(C(10, 13), rage.GetPos());
		// Both the friend militia and the rage orc walk up to the heavy orc and attack it.
		Assert.Equal(1, Map.Distance(friend.GetPos(), orc.GetPos()));
		Assert.Equal(1, Map.Distance(rage.GetPos(), orc.GetPos()));
		// Their 15 and 18 damage are each cut by 30%: 144 - 10.5 - 12.6 = 120.9.
		Assert.Equal(144 - 15 * 0.7f - 18 * 0.7f, orc.HP, 3);
		// The three units' combined HP, 60 + 90 + 126 = 276 at the start, is down by 21 to 255.
		Assert.Equal(60 + 90 + 126 - 21, mil.HP + friend.HP + rage.HP, 3);
		// A new turn restores every side's actions and the militia's full 12 move.
		Assert.True(mil.CanDoSomething() && orc.CanDoSomething() && friend.CanDoSomething());
		Assert.Equal(12, mil.MoveRange());
		Assert.False(F.enemyTurnText.gameObject.activeSelf);

		// an orc six hexes away walks its four, not a fifth into the militia's zone of control
		Level(() => { Put("human/Unit_Militia_1", 14, 19); Put("greenskin/Unit_Orc_1", 20, 19, eParty.enemy); });
		orc = At(20, 19);
		EndTurn();
		// 6 - 4 = 2 hexes from the militia.
		Assert.Equal(2, Map.Distance(orc.GetPos(), C(14, 19)));
	}

	[Fact]
	public void ANewTurnCountsRegeneratesTheHeroByTheBoughtUpgradeAndRunsDownScrolls()
	{
		Level(() => Put("greenskin/Unit_Melee_1", 20, 20, eParty.enemy), false);
		// Both units are saved wounded before the unstarted first turn. The militia's reg_10
		// scroll value after the first ';' runs down by one each turn: 2, then 1, then the scroll
		// is gone.
		Unit hero = Saved("human/Unit_Hero1_1", 8, 12, eParty.player, 50);
		Unit mil = Saved("human/Unit_Militia_1", 10, 12, eParty.player, 20, (int)eScroll.reg_10 + ";2;");
		Start();
		Assert.True(mil.HasScroll(eScroll.reg_10));
		BattleLevel.ClickUnit(hero);
		Assert.StartsWith("Hero", BattleLevel.unitText.text);
		Assert.DoesNotContain("Regenerates", BattleLevel.unitInfo.text);
		EndTurn();
		Start();
		Assert.Equal(2, Mission.turn);
		// Without the upgrade the hero stays at 50, while the scroll heals the militia from 20 to
		// 30.
		Assert.Equal(50, hero.GetHP());
		Assert.Equal(30, mil.GetHP());
		Assert.Equal("1", mil.GetScrollsSave().Split(';')[1]);

		// Buying the upgrade mid-battle takes effect at once: the info text changes and the next
		// turn heals the hero from 50 to 60.
		Player.AddUpgrade(eUpgrade.human_Hero1Regeneration);
		BattleLevel.ClickUnit(hero);
		Assert.Contains("Regenerates 10 HP each turn", BattleLevel.unitInfo.text);
		EndTurn();
		Start();
		Assert.Equal(3, Mission.turn);
		Assert.Equal(60, hero.GetHP());
		// The second heal takes the militia from 30 to 40, after which the scroll has run out.
		Assert.Equal(40, mil.GetHP());
		Assert.False(mil.HasScroll(eScroll.reg_10));
	}

	[Fact]
	public void AGateLetsItsOwnSideThroughTheWallAndBlocksTheOther()
	{
		Unit gate = null;
		Level(() =>
		{
			Texture2D map = GameObject.Find("Map").GetComponent<Map>().tex;
			// Paints column 10 from row 1 to 23 with the colour that reads back as noMove, leaving
			// row 12 open for the gate.
			for (int y = 1; y < 24; y++) if (y != 12) map.SetPixel(10, y, new Color(1, 0, 0.5f));
			gate = Put("human/Unit_Militia_1", 10, 12);
			// A player militia with no attack and a Gate component stands in the gap.
			gate.simple = true;
			gate.attack = 0;
			gate.gameObject.AddComponent<Gate>();
			Put("human/Unit_Militia_1", 7, 12); Put("greenskin/Unit_Melee_1", 13, 12, eParty.enemy);
		});
		Unit mil = At(7, 12), gob = At(13, 12);
		Assert.Equal(eMapObject.noMove, Map.Get(C(10, 11)));
		BattleLevel.ClickUnit(mil);
		// The player's militia is offered both the gate hex itself and the hex beyond it.
		Assert.NotNull(HexAt("hexMove", C(10, 12)));
		Assert.NotNull(HexAt("hexMove", C(11, 12)));
		EndTurn();
		// The goblin stops at (11, 12) in front of the gate and attacks it, leaving it below full
		// HP.
		Assert.Equal(C(11, 12), gob.GetPos());
		Assert.True(gate.HP < gate.GetMaxHP());
		Assert.False(gate.IsObstacle());
		Start();
		BattleLevel.ClickUnit(mil);
		Twice(HexAt("hexMove", C(10, 12)));
		Assert.Equal(C(10, 12), mil.GetPos());

		// a lone militia can reach two enemy gates and a goblin
		Level(() =>
		{
			Put("human/Unit_Militia_1", 7, 12); Put("greenskin/Unit_Melee_1", 9, 13, eParty.enemy);
			foreach (int y in new[] { 10, 11 }) Put("greenskin/Unit_Melee_1", 9, y, eParty.enemy).gameObject.AddComponent<Gate>().GetComponent<Unit>().simple = true;
		});
		BattleLevel.ClickUnit(At(7, 12));
		// The two goblin gates at (9, 10) and (9, 11) plus the goblin at (9, 13) make three
		// targets.
		Assert.Equal(3, BattleLevel.Hexes("hexAttack").Length);
	}

	[Fact]
	public void KillingTheLastEnemyWinsTheRewardAndKeepsTheChestsScrolls()
	{
		Level(() =>
		{
			// A chest on (7, 10) holds two fireRain scrolls and 50 gold, and the hero picks it up
			// by walking there.
			Chest c = BattleLevel.Obj("Chest").AddComponent<Chest>();
			c.transform.position = Map.Cube2World(C(7, 10));
			c.scroll = eScroll.fireRain;
			c.scrollCount = 2;
			c.scroll2 = eScroll.none;
			c.gold = 50;
			Put("human/Unit_Hero1_1", 6, 10);
		}, false);
		// A goblin saved with 10 HP is the only enemy, so one hero attack ends the battle.
		Unit hero = At(6, 10), gob = Saved("greenskin/Unit_Melee_1", 8, 10, eParty.enemy, 10);
		int gold = Player.GetGold(), gems = Player.GetGems(), scrolls = Player.GetScrolls().GetScrollAmount(eScroll.fireRain);
		Start();
		Assert.True(SaveLoadManager.HasSave());
		BattleLevel.ClickUnit(hero);
		Twice(HexAt("hexMove", C(7, 10)));
		// The chest's contents go to the mission first, not yet to the player.
		Assert.Equal(50, Mission.gold);
		Assert.Equal(2, Mission.GetScrolls().GetScrollAmount(eScroll.fireRain));
		// Closing the chest window does not end the battle.
		BattleLevel.ClickUI(GameObject.Find("Close"));
		Assert.False(UI_Chest.IsVisible());
		Assert.False(UI_Victory.shown);
		Attack(hero, gob);
		Assert.False(gob.IsAlive());
		Assert.Equal(0, gob.count);
		Assert.Null(At(8, 10));
		Assert.True(EngineHost.RunUntil(() => UI_Victory.shown, 3));
		// The 150 reward plus 10 for the one survivor is the 160 added to the player's gold below.
		Assert.Equal("Victory!\n\nReward: 150 gold\nSurvivors: 1 x 10 = 10 gold\nGems: 1", BattleLevel.victoryText.text);
		Assert.False(F.ingameUI.activeSelf);
		Assert.Equal(gold + 160, Player.GetGold());
		Assert.Equal(gems + 1, Player.GetGems());
		Assert.Equal(1, MissionManager.GetStars(BattleLevel.Name));
		// The chest's scrolls pass to the player on victory, and the turn save is deleted.
		Assert.Equal(scrolls + 2, Player.GetScrolls().GetScrollAmount(eScroll.fireRain));
		Assert.False(SaveLoadManager.HasSave());
	}

	[Fact]
	public void LosingTheLastUnitIsADefeatWithoutRewardOrSave()
	{
		Level(() => { Put("human/Unit_HealerP_1", 6, 10); Put("greenskin/Unit_heavyOrc_1", 7, 10, eParty.enemy); });
		int gold = Player.GetGold();
		// The turn's save exists until the defeat deletes it.
		Assert.True(SaveLoadManager.HasSave());
		// The healer is destroyed during the enemy turn, so the battle ends before another player
		// turn.
		EndTurn();
		Assert.True(EngineHost.RunUntil(() => UI_Victory.shown, 3));
		Assert.False(At(6, 10));
		Assert.Equal("Defeat! All your units are lost.", BattleLevel.victoryText.text);
		Assert.Equal(gold, Player.GetGold());
		Assert.Equal(0, MissionManager.GetStars(BattleLevel.Name));
		Assert.False(SaveLoadManager.HasSave());
	}

	[Fact]
	public void EachTurnIsSavedKeyRRestartsTheTurnAndRestartStartsTheMissionAgain()
	{
		GameObject restart = null;
		// Adds a Restart button that calls RestartMission on the Managers object.
		BattleLevel.Load(null, () => { BattleLevel.Build(); restart = BattleLevel.Button("Restart", GameObject.Find("IngameUI"), new Vector3(6, -8, 0), GameObject.Find("Managers"), "RestartMission"); });
		Start();
		BattleLevel.ClickUnit(Named("Militia"));
		Twice(HexAt("hexMove", C(9, 8)));
		// The state at the start of turn 2, after this move, is what key R returns to.
		EndTurn();
		Start();
		Unit mil = Named("Militia");
		Vector3 saved = mil.GetPos();
		int hp = mil.GetHP();
		BattleLevel.ClickUnit(mil);
		Twice(BattleLevel.Hexes("hexMove")[0]);
		Assert.NotEqual(saved, mil.GetPos());
		// R reloads the turn save: the moved militia object is destroyed and a new one stands at
		// the saved hex with the saved HP.
		EngineHost.PressKey(KeyCode.R);
		Assert.True(EngineHost.RunUntil(() => F.newTurnWindow.activeSelf && Named("Militia").IsReady(), 10));
		Assert.False(mil);
		// The counter reads 1 while the window announces turn 2; clicking start makes it 2 again.
		Assert.Equal(1, Mission.turn);
		Assert.Equal("Your turn 2", BattleLevel.messageText.text);
		Assert.Equal(saved, Named("Militia").GetPos());
		Assert.Equal(hp, Named("Militia").GetHP());
		Assert.Equal(5, UnitManager.CountAllUnits());
		Start();
		Assert.Equal(2, Mission.turn);
		Assert.True(SaveLoadManager.HasSave());
		// Restart begins the mission over: turn 0, the save deleted, and the militia back at (6,
		// 9) with 60 HP.
		BattleLevel.ClickUI(restart);
		Assert.True(EngineHost.RunUntil(() => F.newTurnWindow.activeSelf && Named("Militia").IsReady(), 10));
		Assert.Equal(0, Mission.turn);
		Assert.False(SaveLoadManager.HasSave());
		Assert.Equal(C(6, 9), Named("Militia").GetPos());
		Assert.Equal(60, Named("Militia").GetHP());
	}
}
