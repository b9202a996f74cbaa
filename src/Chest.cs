/*
 * A chest gives its scrolls and gold when a unit stands on its hex, then destroys itself. Opened
 * chests' hexes collect in one shared string that saving returns and loading uses to remove chests
 * already opened.
 */
using UnityEngine;

[System.Serializable]
public class Chest : MonoBehaviour
{
	public eScroll scroll;
	public int scrollCount = 1;
	public eScroll scroll2;
	public int scroll2Count;
	public int gold = 100;

	// hexes of the opened chests, "x;y@"
	[System.NonSerialized]
	private static string opened = "";

	public void Awake()
	{
		// Every chest's Awake clears the shared list, so LoadFromString must run after the chests
		// have woken.
		opened = "";
	}

	private string Key()
	{
		Vector3 p = Map.World2Cube(transform.position);
		// Cube (6,9,-15) gives "6;9@".
		return (int)p.x + ";" + (int)p.y + "@";
	}

	public static void Check(Vector3 pos, bool hero)
	{
		foreach (Chest c in FindObjectsOfType(typeof(Chest)))
			if (Map.Distance(Map.World2Cube(c.transform.position), Map.World2Cube(pos)) == 0) c.Open();
	}

	public void Open()
	{
		if (scroll != eScroll.none && scrollCount > 0) Mission.GetScrolls().AddScroll(scroll, scrollCount);
		if (scroll2 != eScroll.none && scroll2Count > 0) Mission.GetScrolls().AddScroll(scroll2, scroll2Count);
		Mission.AddGold(gold);
		UI_Chest.Open(this, gold);
		opened += Key();
		Destroy(gameObject);
	}

	public static string GetSaveString()
	{
		return opened;
	}

	public static void LoadFromString(string str)
	{
		opened = str;
		foreach (Chest c in FindObjectsOfType(typeof(Chest)))
			if (("@" + str).Contains("@" + c.Key())) Destroy(c.gameObject);
	}
}
