/*
 * Holds one race and difficulty's pools of boss, ground and ranged unit prefabs and returns a
 * random entry from each. GetUnit takes a ranged unit when Range(0, 10) gives 0 to 3, so 4 times
 * in 10, and a ground unit otherwise.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class SkirmishArmy : MonoBehaviour
{
	public eRace race;
	public eDifficulty difficulty;
	public GameObject[] bosses;
	public GameObject[] units;
	public GameObject[] rangeUnits;
	
	public virtual GameObject GetBoss()
	{
		return bosses[UnityEngine.Random.Range(0, bosses.Length)];
	}

	private GameObject GetGroundUnit()
	{
		return units[UnityEngine.Random.Range(0, units.Length)];
	}

	public virtual GameObject GetRangeUnit()
	{
		return rangeUnits[UnityEngine.Random.Range(0, rangeUnits.Length)];
	}
	
	public virtual GameObject GetUnit()
	{
		return UnityEngine.Random.Range(0, 10) < 4 ? GetRangeUnit() : GetGroundUnit();
	}
}
