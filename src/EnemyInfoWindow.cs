using UnityEngine;

// Shows how many enemy units are left.
[System.Serializable]
public class EnemyInfoWindow : MonoBehaviour
{
	public TextMesh text;
	[System.NonSerialized]
	private static EnemyInfoWindow inst;

	public void Awake()
	{
		inst = this;
	}

	public static void UpdateNow()
	{
		if (inst) inst.text.text = "" + UnitManager.CountUnits(eParty.enemy);
	}
}
