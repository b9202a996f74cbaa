// The start: plays a battle as Unity and a user would, clicking through MUI_Input, and prints what each step did.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays up to 30 turns through simulated clicks and prints the units' state after each step.
/// </summary>
static class Program
{
	static void Say(string s)
	{
		Console.WriteLine(s);
	}

	static string Show(Unit u)
	{
		// One line per unit: name, party, cube position, HP and number of men.
		return u.uName + " (" + u.party + ") at " + u.GetPos() + " HP " + u.GetHP() + " men " + u.count;
	}

	static string Flat(string s)
	{
		// Puts multi-line UI text on one output line.
		return s.Replace("\n", " | ").Trim();
	}

	static Unit Nearest(Unit from, Unit[] others)
	{
		// Chooses by hex distance between cube positions. Ties go to the first in array order.
		return others.OrderBy(o => Map.Distance(from.GetPos(), o.GetPos())).First();
	}

	// as a user waits: until the selected unit's marker shows again
	static void Wait()
	{
		// Also stops when nothing is selected any more. The wait is bounded by 30.
		EngineHost.RunUntil(() => BattleLevel.fight.hexSelect.activeSelf || !FightManager.selected, 30);
		EngineHost.RunFor(1);
	}

	static void Main(string[] args)
	{
		BattleLevel.Load(args.Length > 0 ? args[0] : null);
		// The lambda counts only units that Unity still treats as live objects.
		Say("Battle " + BattleLevel.Name + " loaded: " + UnitManager.GetAllUnits().Count(u => u) + " units on a " + Map.sizeX + "x" + Map.sizeY + " map");
		for (int turn = 1; turn <= 30 && !UI_Victory.shown; turn++)
		{
			BattleLevel.ClickUI(BattleLevel.startTurnButton);
			Say("\n== Turn " + Mission.turn + " ==");
			// With no player units the loop runs over an empty array.
			foreach (Unit u in UnitManager.GetUnits(eParty.player) ?? new Unit[0])
			{
				Unit[] enemies = UnitManager.GetUnits(eParty.enemy);
				if (UI_Victory.shown || enemies == null || !u || !u.IsAlive()) continue;
				BattleLevel.ClickUnit(u);
				Say("Select " + Show(u) + ": " + Flat(BattleLevel.unitText.text) + " / " + Flat(BattleLevel.unitInfo.text));
				GameObject[] attack = BattleLevel.Hexes("hexAttack");
				// With no attack marker, the unit moves to the move hex nearest in world space to
				// the nearest enemy. After the move the attack markers are looked up again.
				if (attack.Length == 0)
				{
					Unit target = Nearest(u, enemies);
					GameObject[] moves = BattleLevel.Hexes("hexMove");
					if (moves.Length == 0) { Say("  no move"); continue; }
					GameObject hex = moves.OrderBy(h => (h.transform.position - target.transform.position).sqrMagnitude).First();
					BattleLevel.ClickHex(hex);
					// Clicked twice, as the attack below is, where the first click shows a
					// preview.
					BattleLevel.ClickHex(hex);
					Wait();
					Say("  moves towards " + target.uName + ": now at " + u.GetPos());
					attack = BattleLevel.Hexes("hexAttack");
				}
				if (attack.Length > 0)
				{
					// The target is read from the marker's cube position before the attack is
					// carried out.
					Unit target = UnitManager.GetUnitAt(Map.World2Cube(attack[0].transform.position));
					BattleLevel.ClickHex(attack[0]);
					Say("  attack preview: " + Flat(BattleLevel.infoText.text));
					BattleLevel.ClickHex(attack[0]);
					Wait();
					Say("  attacks: " + Show(target) + (target.IsAlive() ? "" : " - dead"));
				}
			}
			if (UI_Victory.shown) break;
			EngineHost.RunFor(2);
			BattleLevel.ClickUI(BattleLevel.endTurnButton);
			Say("End turn: the enemy moves");
			// The enemy turn ends when the new-turn window shows or victory appears. It is bounded
			// by 120.
			EngineHost.RunUntil(() => BattleLevel.fight.newTurnWindow.activeSelf || UI_Victory.shown, 120);
			foreach (Unit u in UnitManager.GetAllUnits().Where(u => u && u.IsAlive())) Say("  " + Show(u));
			EngineHost.RunFor(2);
		}
		Say("\n" + (UI_Victory.shown ? Flat(BattleLevel.victoryText.text) : "No end after 30 turns"));
		Say("Gold " + Player.GetGold() + ", gems " + Player.GetGems());
	}
}
