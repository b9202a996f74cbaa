// Level builders for the battle's extras: a teleport with its window, a chest, the skirmish and tutorial levels.
using System;
using System.IO;
using UnityEngine;
using static BattleLevel;

public static class BattleExtrasLevels
{
	public static GameObject tpWindow;
	public static Dialogue dialogue;
	public static Tutorial tutorial;

	/// <summary>
	/// Cube coordinates with x + y + z = 0; for example C(4, 12) = (4, 12, -16).
	/// </summary>
	public static Vector3 C(int x, int y) { return new Vector3(x, y, -x - y); }

	/// <summary>
	/// Each teleport gets a flat collider and three effect objects. The first call also builds the
	/// shared TeleportUI under UI. Later calls find it by name and add only the Teleport.
	/// </summary>
	public static Teleport AddTeleport(int x, int y)
	{
		GameObject go = Visible("Teleport" + x + "_" + y, null, null, "hex");
		go.transform.position = Map.Cube2World(C(x, y));
		go.AddComponent<BoxCollider>().size = new Vector3(4, 0.2f, 4);
		TeleportEffects fx = go.AddComponent<TeleportEffects>();
		fx.mainEffect = Obj("Main", go);
		fx.effect = new[] { Obj("Fx0", go), Obj("Fx1", go) };
		if (GameObject.Find("TeleportUI")) return go.AddComponent<Teleport>();
		UI_Teleport ut = Obj("TeleportUI", GameObject.Find("UI")).AddComponent<UI_Teleport>();
		tpWindow = ut.window = Obj("Window", ut.gameObject);
		UI_UnitSlot s = ut.slot = Button("Slot", ut.window, new Vector3(-6, 0, 0), null, null).AddComponent<UI_UnitSlot>();
		MUI_click_SendMessage b = s.gameObject.AddComponent<MUI_click_SendMessage>();
		b.target = s.gameObject;
		// Clicking the unit slot sends CallTeleportConfirmation to the slot itself.
		b.message = "CallTeleportConfirmation";
		s.portrait = Visible("Portrait", s.gameObject);
		s.counter = Text("Counter", s.gameObject, Vector3.zero).gameObject;
		s.uName = Text("Name", s.gameObject, Vector3.up);
		s.uStats = Text("Stats", s.gameObject, Vector3.down);
		s.confirmWindow = Obj("Confirm", s.gameObject);
		s.confirmWindow.AddComponent<TeleportConfirmWindow>().text = Text("Text", s.confirmWindow, Vector3.zero);
		GameObject yes = Button("Yes", s.confirmWindow, new Vector3(6, 0, 0), s.confirmWindow, "TeleportNow");
		// Yes carries two senders: TeleportNow to the confirm window, and Close to the teleport
		// UI.
		b = yes.AddComponent<MUI_click_SendMessage>();
		b.target = ut.gameObject;
		b.message = "Close";
		return go.AddComponent<Teleport>();
	}

	/// <summary>
	/// Tests fill an unused second scroll with eScroll.none and 0.
	/// </summary>
	public static Chest AddChest(int x, int y, eScroll s, int n, eScroll s2, int n2, int gold)
	{
		GameObject go = Visible("Chest");
		go.transform.position = Map.Cube2World(C(x, y));
		Chest c = go.AddComponent<Chest>();
		c.scroll = s; c.scrollCount = n; c.scroll2 = s2; c.scroll2Count = n2; c.gold = gold;
		return c;
	}

	// a skirmish map: two enemy start points, each with its spawn places and the teleport where the hero comes
	public static void SkirmishLevel()
	{
		Build(false);
		Obj("Skirmish").AddComponent<Skirmish>();
		for (int i = 1; i <= 2; i++)
		{
			// Two start points, SKIRMISH_ENEMY_1 and _2, with teleports at C(4, 12) and C(5, 12).
			GameObject s = Obj("SKIRMISH_ENEMY_" + i);
			s.AddComponent<SkirmishTeleports>().teleports = new[] { AddTeleport(3 + i, 12) };
			// Twenty points in a 5x4 grid: x runs 11 to 15, and y runs 4 to 7 for point 1 and 13
			// to 16 for point 2.
			for (int k = 0; k < 20; k++) Obj("P" + k, s).transform.position = Map.Cube2World(C(11 + k % 5, i * 9 - 5 + k / 5));
		}
	}

	// the tutorial: its units and enemies wait neutral until the script calls them, marks show where to go
	public static void TutorialLevel()
	{
		Build(false);
		Dialogue d = dialogue = Button("Dialogue", GameObject.Find("UI"), new Vector3(0, 3, 0), null, null).AddComponent<Dialogue>();
		d.text = Text("Text", d.gameObject, Vector3.zero);
		Tutorial t = tutorial = Obj("Tutorial").AddComponent<Tutorial>();
		// Four player-side units, each made by U.
		t.unit = new[] { U("human/Unit_Militia_1", 6, 10), U("human/Unit_HealerP_1", 3, 11), U("human/Unit_Crossbow_1", 5, 9), U("human/Unit_Hero1_1", 6, 12) };
		// Nine (x, y) pairs, one per enemy; the first is (10, 10) and the last is (10, 14).
		int[] e = { 10, 10, 10, 8, 10, 11, 11, 8, 11, 10, 11, 9, 8, 14, 9, 14, 10, 14 };
		t.enemy = new Unit[9];
		for (int i = 0; i < 9; i++) (t.enemy[i] = U("greenskin/Unit_Melee_1", e[2 * i], e[2 * i + 1])).count = 1;
		// Five (x, y) pairs for Point0 to Point4; Point0 is at C(6, 9).
		int[] p = { 6, 9, 8, 10, 8, 9, 6, 10, 3, 11 };
		t.point = new Transform[5];
		for (int i = 0; i < 5; i++) (t.point[i] = Visible("Point" + i).transform).position = Map.Cube2World(C(p[2 * i], p[2 * i + 1]));
	}

	static Unit U(string path, int x, int y)
	{
		// Every unit made this way starts in the neutral party.
		return Spawn("Units/" + path, x, y, eParty.neutral);
	}
}
