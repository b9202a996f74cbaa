/*
 * Runs a skirmish match. It seeds the random generator, keeps one of the numbered enemy start
 * groups, spawns enemy units at that group's child points and the player hero at a teleport, then
 * checks every three seconds for victory or defeat. Difficulty, race and seed are static and go
 * into the save string, so a loaded save reproduces the same random choices. When a save exists,
 * spawning is skipped, the start group is removed and only the checks begin.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityScript.Lang;

[System.Serializable]
public class Skirmish : MonoBehaviour
{
	/// <summary>
	/// Teleport.GetCapacity and both save functions read this flag. It is cleared on disable.
	/// </summary>
	[NonSerialized]public static bool skirmish;
	[NonSerialized]public static int difficulty;
	[NonSerialized]public static eRace race = eRace.greenskin;
	[NonSerialized]public static int seed = -1;

	public GameObject enemyStart;
	public Unit hero;
	private bool working;
	private float time;
	
	public virtual void Awake()
	{
		skirmish = true;
		enemyStart = null;
		time = Time.time + 10;
		// A negative seed means none was chosen yet. A value from 0 to 999 is drawn and kept,
		// while a seed loaded earlier is reused.
		if (seed < 0) seed = UnityEngine.Random.Range(0, 1000);
		UnityEngine.Random.seed = seed;
	}

	public virtual IEnumerator Start()
	{
		FindStartingPoint();
		if (SaveLoadManager.HasSave())
		{
			if (enemyStart) UnityEngine.Object.Destroy(enemyStart);
			yield return null;
			yield return null;
			yield return null;
			StartCoroutine(ExtendRange());
			working = true;
			yield break;
		}
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		SpawnEnemyUnits();
		StartCoroutine(SpawnPlayerHero());
		StartCoroutine(ExtendRange());
		time = Time.time + 10;
	}
	
	public virtual void OnDisable()
	{
		skirmish = false;
	}
	
	public virtual void Update()
	{
		if (!working) return;
		if (time > Time.time) return;
		time = Time.time + 3;
		// Victory is tested first, so if both sides are empty the match counts as won.
		if (CheckVictory()) return;
		if (CheckDefeat())
		{
		}
	}
	
	public virtual IEnumerator ExtendRange()
	{
		// After 25 seconds, waits in 5-second steps until seven or fewer enemies remain, then
		// widens the enemy view range once.
		yield return new WaitForSeconds(25);
		while (UnitManager.CountUnits(eParty.enemy) > 7) yield return new WaitForSeconds(5);
		UnitManager.ExtendViewRange(eParty.enemy);
	}
	
	public virtual bool CheckVictory()
	{
		if (UnitManager.CountUnits(eParty.enemy) <= 0)
		{
			UI_Victory.Victory();
			working = false;
			return true;
		}
		else return false;
	}
	
	public virtual bool CheckDefeat()
	{
		if (UnitManager.CountUnits(eParty.player) <= 0)
		{
			UI_Victory.Defeat();
			working = false;
			return true;
		}
		else return false;
	}
	
	public virtual void FindStartingPoint()
	{
		int i = 1;
		GameObject go;
		while (true)
		{
		go = GameObject.Find("SKIRMISH_ENEMY_" + i);
		if (!go) break;
		i++;
		}
		// The first loop leaves i one past the last marker found. With three markers, i is 4 and
		// rnd falls in 1 to 3. The second loop destroys every marker except the chosen one.
		int rnd = UnityEngine.Random.Range(1, i);
		enemyStart = GameObject.Find("SKIRMISH_ENEMY_" + rnd);
		i = 1;
		while (true)
		{
		go = GameObject.Find("SKIRMISH_ENEMY_" + i);
		if (!go) break;
		if (i != rnd) UnityEngine.Object.Destroy(go);
		i++;
		}
	}
	
	public virtual void SpawnEnemyUnits()
	{
		// Enemy count grows by 4 per difficulty step, and a random number of leading points is
		// skipped. For example, difficulty 1 gives q 16 and skips 0 to 3 points; difficulty 2
		// gives q 20 and Range(0, 0) returns 0.
		int q = 12 + difficulty * 4;
		int start = UnityEngine.Random.Range(0, 20 - q);
		SkirmishArmy army = SkirmishArmyManager.GetArmy(race, difficulty);
		// Integer division gives 1 boss at difficulty 0 or 1 and 2 bosses at 2 or 3.
		int bosses = 1 + difficulty / 2;
		foreach (Transform tr in enemyStart.transform)
		{
			if (start > 0) start--;
			else
			{
			if (q < 1) return;
			q--;
			bool spawnHero = false;
			eMapObject mobj = Map.Get(Map.World2Cube(tr.position));
			GameObject prefab;
			// Points on wall, stairs or enforced cells always get a ranged unit and never a boss,
			// so bosses go to the first other cells.
			if (mobj == eMapObject.wall || mobj == eMapObject.stairs || mobj == eMapObject.enforced)
			{
				prefab = army.GetRangeUnit();
			}
			else
			{
			if (bosses > 0)
			{
			spawnHero = true;
			prefab = army.GetBoss();
			bosses--;
			}
			else prefab = army.GetUnit();
			}
			GameObject tu = (GameObject) UnityEngine.Object.Instantiate(prefab, tr.position, tr.rotation);
			
			tu.SendMessage("SetParty", eParty.enemy);
			// Wall and enforced cells get view range 1. Stairs get 99, the same as open ground.
			if (mobj == eMapObject.wall || mobj == eMapObject.enforced) tu.SendMessage("SetViewRange", 1); else tu.SendMessage("SetViewRange", 99);
			tu.SendMessage("SetHero", spawnHero);
			}
		}
	}
	
	public virtual IEnumerator SpawnPlayerHero()
	{
		Debug.Log("SpawnPlayerHero");
		SkirmishTeleports st = (SkirmishTeleports)enemyStart.GetComponent(typeof(SkirmishTeleports));
		Teleport[] tele;
		// The hero's teleport comes from the chosen group's own list when it has one, otherwise
		// from every Teleport in the scene.
		if (st) tele = st.teleports; else tele = (Teleport[]) UnityEngine.Object.FindObjectsOfType(typeof(Teleport));
		Transform tr = tele[UnityEngine.Random.Range(0, tele.Length)].transform;
		GameObject hp = (GameObject) UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Units/human/Unit_Hero1_1") as GameObject, tr.position, tr.rotation);
		yield return null;
		yield return null;
		yield return null;
		// The start group is removed three frames after spawning, and only then does Update begin
		// its checks.
		UnityEngine.Object.Destroy(enemyStart);
		CameraMove.LookAt(tr.position);
		working = true;
	}
	
	public static string GetSaveString()
	{
		// Outside a skirmish this returns "0". Otherwise it returns difficulty@race@seed, for
		// example difficulty 1, race 2 and seed 345 give "1@2@345".
		if (!skirmish) return "0";
		int r = (int)race;
		return difficulty + "@" + r + "@" + seed;
	}
	
	public static void LoadFromString(string str)
	{
		// Applies only during a skirmish and only with at least three fields.
		if (!skirmish) return;
		string[] ar = str.Split('@');
		if (ar.Length < 3) return;
		difficulty = int.Parse(ar[0]);
		race = (eRace)int.Parse(ar[1]);
		seed = int.Parse(ar[2]);
	}
}
