using UnityEngine;

// A gate in a wall is a (simple) unit: open for its own party's turn, closed for the others.
[System.Serializable]
public class Gate : MonoBehaviour
{
	[System.NonSerialized]
	private static string loaded;
	private Unit unit;
	private bool applied;

	public void Awake()
	{
		unit = GetComponent<Unit>();
		loaded = null;
	}

	public static void StartTurn(eParty party)
	{
		foreach (Gate g in FindObjectsOfType(typeof(Gate)))
			if (g.unit.IsAlive())
			{
				if (g.unit.party == party) g.unit.HideGate();
				else g.unit.ShowGate();
			}
	}

	private string Key()
	{
		Vector3 p = Map.World2Cube(transform.position);
		return (int)p.x + ";" + (int)p.y + ";";
	}

	// simple units are not saved with the others: the gates keep their HP here
	public static string GetSaveString()
	{
		string s = "";
		foreach (Gate g in FindObjectsOfType(typeof(Gate))) s += g.Key() + g.unit.GetHP() + "@";
		return s;
	}

	public static void LoadFromString(string str)
	{
		loaded = "@" + str;
	}

	public void Update()
	{
		if (loaded == null || applied || !unit.IsReady()) return;
		applied = true;
		int i = loaded.IndexOf("@" + Key());
		int hp = 0;
		if (i >= 0)
		{
			i += Key().Length + 1;
			hp = int.Parse(loaded.Substring(i, loaded.IndexOf('@', i) - i));
		}
		if (hp < 1) unit.Remove();
		else unit.HP = Mathf.Min(unit.HP, hp);
	}
}
