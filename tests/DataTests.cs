/*
 * Checks player data and game assets. Two tests start a fresh player through SettingsTests to read
 * the starting values and the round trip of a bought upgrade. The third walks every enum, table
 * and JSON file that names a resource and loads each one. It collects the label of each failure so
 * that a single assertion lists them all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DataTests
{
	/// <summary>
	/// Names of the player unit prefabs currently available, which grow with bought upgrades.
	/// </summary>
	static string[] Units()
	{
		return UnitLoader.GetAvailablePlayerUnits().Select(u => u.name).ToArray();
	}

	[Fact]
	public void ANewPlayerStartsWithTheDataStartValues()
	{
		SettingsTests.Start();
		Assert.True(GameObject.Find("Player(Clone)").GetComponent<PlayerSave>());
		// In order: gold, gems, team size, militia count, hero level and pikeman level.
		Assert.Equal(new[] { 0, 1, 6, 1, 1, 0 }, new[] { Player.GetGold(), Player.GetGems(), Player.GetTeamSize(), Player.GetUnitsCount(eUpgrade.human_Militia),
			Player.GetUpgrade(eUpgrade.human_Hero1), Player.GetUpgrade(eUpgrade.human_Pikeman) });
		Assert.Equal(new[] { "Unit_Militia_1" }, Units());
		Assert.False(Player.HasOtherRace());
		Assert.Null(Player.GetScrolls().GetScrollsArray());
	}

	[Fact]
	public void ABoughtUpgradeIsSavedAndLoadedAgain()
	{
		// The data Start returns is passed back to start again from it, so the upgrade must
		// survive that round trip.
		string data = SettingsTests.Start();
		Assert.True(Player.CanUpgrade(eUpgrade.human_Pikeman));
		Player.AddUpgrade(eUpgrade.human_Pikeman);
		SettingsTests.Start(data);
		Assert.Equal(1, Player.GetUpgrade(eUpgrade.human_Pikeman));
		Assert.Equal(new[] { "Unit_Militia_1", "Unit_Pikeman_1" }, Units());
	}

	[Fact]
	public void EveryPathTheCodeLoadsResolves()
	{
		EngineHost.FreshStart();
		List<string> missing = new List<string>();
		// Records the label when the object is missing; Unity's bool conversion treats null and
		// destroyed objects alike.
		Action<string, UnityEngine.Object> need = (what, o) => { if (!o) missing.Add(what); };
		Func<string, UnityEngine.Object> load = p => Resources.Load(p);
		foreach (eUpgrade e in Enum.GetValues(typeof(eUpgrade)))
		{
			UParam p = Upgrades.GetParam((int)e);
			// Every level from 1 to maxVal of each unit upgrade needs a prefab.
			if (p && p.unit) for (int l = 1; l <= p.maxVal; l++) need(UnitLoader.GetPathByUpgrade(e, l), UnitLoader.FindUnitByUpgrade(e, l));
		}
		// none and ___POTIONS___ are skipped; a scroll with no parameters is reported as missing.
		foreach (eScroll s in Enum.GetValues(typeof(eScroll)))
			if (s != eScroll.none && s != eScroll.___POTIONS___) need("scroll " + s, ScrollsParam.Get(s) ? ScrollsParam.Get(s).icon : null);
		foreach (eScroll s in new[] { eScroll.spawn_Skeletons, eScroll.spawn_SkeletonsArchers, eScroll.golem_stone, eScroll.golem_lava })
			need("prefab of " + s, ScrollsParam.Get(s).prefab);
		for (int r = 0; r < 4; r++)
			for (int d = 0; d < 3; d++)
			{
				SkirmishArmy a = SkirmishArmyManager.GetArmy((eRace)r, d);
				// An army of the wrong race or difficulty yields one null entry, and an empty army
				// yields one through DefaultIfEmpty, so both are reported.
				foreach (GameObject u in a.race == (eRace)r && (int)a.difficulty == d ? a.bosses.Concat(a.units).Concat(a.rangeUnits).DefaultIfEmpty() : new GameObject[1])
					need("army " + r + d, u && u.GetComponent<Unit>() ? u : null);
			}
		for (int i = 0; i < TeamColorManager.GetMaxTextureNum(); i++) need("flag " + i, TeamColorManager.GetTexture(i));
		ChangeTerrainTexture t = new GameObject().AddComponent<ChangeTerrainTexture>();
		foreach (string n in t.hi.Concat(t.lo)) need(n, load("Terrain/" + n) as Material);
		HouseGenerator h = t.gameObject.AddComponent<HouseGenerator>();
		foreach (string n in "base floor roof balcony_short balcony_long chimney door window wall_long wall_short".Split(' ')) need(n, h.LoadM(n).FirstOrDefault());
		for (int i = 0; i < 5; i++) need("party " + i, Party.GetMaterial((eParty)i));
		for (int i = 0; i < 3; i++) need("UnitData " + i, UnitData.GetUnit(i));
		foreach (string n in "FX/FX_BloodHit FX/FX_shadow_person _PLAYER/Player Units/Unit_Icon _PARAMETERS/SoundManager _PARAMETERS/VoiceManager _PARAMETERS/MissionManager".Split(' '))
			need(n, load(n) as GameObject);
		// Every "res" or "variantOf" string value in the JSON files under Resources must load as a
		// resource.
		foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "*.json", SearchOption.AllDirectories))
			foreach (Match m in Regex.Matches(File.ReadAllText(f), "\"(res|variantOf)\"\\s*:\\s*\"([^\"]+)\""))
				need(Path.GetFileName(f) + ": " + m.Groups[2].Value, load(m.Groups[2].Value));
		// Comparing with an empty string puts every missing label into the failure message.
		Assert.Equal("", string.Join(" ", missing));
	}
}
