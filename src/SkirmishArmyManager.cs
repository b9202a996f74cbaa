/*
 * Finds a skirmish army for a race and difficulty among the children of a manager prefab, loaded
 * once from Resources and kept across scene loads. Matching children are collected, up to 32, and
 * one is picked at random. With no match, the lookup falls back to the human army at difficulty 0.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityScript.Lang;

[System.Serializable]
public class SkirmishArmyManager : MonoBehaviour
{
	[NonSerialized]public static SkirmishArmyManager instance;
	
	public static SkirmishArmy GetArmy(eRace race, int difficulty)
	{
		if (!instance)
		{
		GameObject go = UnityEngine.Resources.Load("_PARAMETERS/SkirmishArmyManager") as GameObject;
		UnityEngine.Object.DontDestroyOnLoad(go);
		instance = (SkirmishArmyManager)go.GetComponent(typeof(SkirmishArmyManager));
		}
		return instance.GetArmyInternal(race, difficulty);
	}

	private SkirmishArmy GetArmyInternal(eRace race, int difficulty)
	{
		SkirmishArmy[] ar = new SkirmishArmy[32];
		int cnt = 0;
		foreach (Transform tr in transform)
		{
			SkirmishArmy sa = (SkirmishArmy)tr.gameObject.GetComponent(typeof(SkirmishArmy));
			if (!sa) continue;
			if (sa.race == race && (int)sa.difficulty == difficulty)
			{
				ar[cnt++] = sa;
			}
			if (cnt > 31) break;
		}
		if (cnt < 1) return GetArmy(eRace.human, 0);
		return ar[UnityEngine.Random.Range(0, cnt)];
	}
}
