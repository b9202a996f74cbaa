/*
 * Lazily loads a fixed list of unit prefabs from Resources into a static array on first use. It
 * then returns either a prefab's Unit component, or a new instance placed at a position with its
 * condition set; an id outside the array yields null.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitData
{
	[NonSerialized]
	public static GameObject[] prefab;

	[NonSerialized]
	private static string[] UnitPrefabName = new string[] { "Unit_Catapult", "Unit_Crossbow_1_2", "Unit_Infantry_1_2" };

	public static Unit GetUnit(int id)
	{
		if (prefab == null) Init();
		return (id < 0 || id >= prefab.Length) ? null : (Unit)prefab[id].GetComponent(typeof(Unit));
	}

	public static Unit SpawnUnit(int id, Vector3 pos, float condition)
	{
		if (prefab == null) Init();

		Unit result;
		if (id < 0 || id >= prefab.Length)
		{
			result = null;
		}
		else
		{
			var instance = UnityEngine.Object.Instantiate(prefab[id], pos, Quaternion.identity);
			result = (Unit)((GameObject)instance).GetComponent(typeof(Unit));
			result.condition = condition;
		}
		return result;
	}
	
	public static void Init()
	{
		// Array length and indices follow the name list, so id 0 is the first name.
		prefab = new GameObject[UnitPrefabName.Length];
		for (int i = 0; i < UnitPrefabName.Length; i++)
		{
			prefab[i] = Resources.Load("Units/" + UnitPrefabName[i]) as GameObject;
		}
	}

	public virtual void Main() { }
}
