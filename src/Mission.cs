/*
 * Holds the running mission's turn, gold and scrolls in static fields, which Awake resets, and
 * saves them as text. Update ends the mission in victory or defeat once a turn has started.
 */
using UnityEngine;

[System.Serializable]
public class Mission : MonoBehaviour
{
	[System.NonSerialized]
	public static int turn;
	[System.NonSerialized]
	public static int gold;
	[System.NonSerialized]
	private static Scrolls scrolls = new Scrolls();

	public void Awake()
	{
		turn = 0;
		gold = 0;
		scrolls = new Scrolls();
	}

	public static Scrolls GetScrolls()
	{
		return scrolls;
	}

	public static void AddGold(int g)
	{
		gold += g;
	}

	public static void StartTurn()
	{
		turn++;
		FightManager.instance.newTurnWindow.SetActive(false);
		FightManager.instance.ingameUI.SetActive(true);
		EnemyInfoWindow.UpdateNow();
	}

	// the mission ends as Skirmish ends; Skirmish and Tutorial end their levels themselves
	public void Update()
	{
		if (turn < 1 || UI_Victory.shown || Skirmish.skirmish || Tutorial.tutorial) return;
		if (UnitManager.CountUnits(eParty.enemy) <= 0) UI_Victory.Victory();
		else if (UnitManager.CountUnits(eParty.player) <= 0) UI_Victory.Defeat();
	}

	public static string GetSaveString()
	{
		// The format is turn@gold@ followed by id;amount; pairs: turn 3, 50 gold and two scrolls
		// of id 1 give "3@50@1;2;".
		string s = turn + "@" + gold + "@";
		ScrollData[] sd = scrolls.GetScrollsArray();
		if (sd != null)
			foreach (ScrollData d in sd) s += (int)d.id + ";" + d.amount + ";";
		return s;
	}

	public static void LoadFromString(string str)
	{
		string[] parts = str.Split('@');
		turn = int.Parse(parts[0]);
		gold = int.Parse(parts[1]);
		scrolls = new Scrolls();
		string[] sd = parts[2].Split(';');
		// "1;2;" splits into "1", "2", "" and the i + 1 bound skips the empty tail; "3@50@" adds
		// no scrolls.
		for (int i = 0; i + 1 < sd.Length; i += 2)
			scrolls.AddScroll((eScroll)int.Parse(sd[i]), int.Parse(sd[i + 1]), true);
	}
}
