/*
 * Static state of the world map grid. Each cell lives at index x + y * sizeX in parallel arrays:
 * the inherited field map, owning nation and level. Lookup tables indexed by field type give race,
 * income, build value and whether a cell can be entered. Getters return none, empty or 0 for
 * invalid positions. Start sizes every array from the map generator, and SetNation also recolours
 * the cell.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Worldmap : Map {

	public Color[] nationColor;
	public MapGenerator mapGenerator;
	[System.NonSerialized]
	public static Worldmap wmInstance;

	[System.NonSerialized]
	public static int[] nRace = new int[] {0, 1,1,1, 4,4,4, 3,3,3, 2,2,2};
	[System.NonSerialized]
	public static int[] nIncome = new int[] {1, 0,    3, 1, 2, 5, 10, -10, 15, 20, 5,  0,  0, 2, 0};
	[System.NonSerialized]
	public static int[] nBuild  = new int[] {1, 0,    3, 1, 0, 1, 0,   0,   0,  0,  0,  0,  1, 0};
	[System.NonSerialized]
	public static int[] canEnter= new int[] {1, 0,    1, 1, 1, 1, 1,   1,   1,  1,  0,  1,  1, 1, 1};
	[System.NonSerialized]
	private static int[] nation;
	[System.NonSerialized]
	private static int[] level;

	public static bool CanEnter(Vector3 pos) {
	  if (!IsValid(pos)) return false;
	  // For sizeX 10, the position (3, 2) maps to index 23.
	  return canEnter[map[(int)(pos.x + pos.y * sizeX)]] > 0;
	}

	public static void SetNation(Vector3 pos, eNation n) {
		nation[(int)(pos.x+pos.y*sizeX)] = (int)n;
		// The nation's enum value is used as the index into nationColor.
		wmInstance.mapGenerator.SetColor(pos, wmInstance.nationColor[(int)n]);
	}

	public static eNation GetNation(Vector3 pos) {
		if (IsValid(pos)) return (eNation)nation[(int)(pos.x + pos.y*sizeX)];
		return eNation.none;
	}

	public static int GetLevel(Vector3 pos) {
		if (!IsValid(pos)) return 0;
		return level[(int)(pos.x + pos.y*sizeX)];
	}

	public static void SetLevel(Vector3 pos, int l) {
		if (!IsValid(pos)) return;
		level[(int)(pos.x + pos.y*sizeX)] = l;
	}

	public static eField GetField(Vector3 pos) {
		if (IsValid(pos)) return (eField)map[(int)(pos.x + pos.y*sizeX)];
		return eField.empty;
	}
	
	public static void SetField(Vector3 pos, int i) {
	  Set(pos, (eMapObject)i);
	}

  public void Awake() {
    wmInstance = this;
    // Sets both this class's static reference and the inherited instance field.
    instance = this;
  }

	public void InitNations() {
		if (nation == null) nation = new int[sizeX*sizeY];
		for (int i = 0; i < nation.Length; i++) nation[i] = 0;
	}

  public static int CountNationFields(eNation n) {
    if (!wmInstance || nation == null) return 0;
    int k = 0;
	  for (int i = 0; i < nation.Length; i++) if (nation[i] == (int)n) k++;
    return k;
  }
	
  public static int CountFields(eField f, eNation n) {
    if (!wmInstance || nation == null) return 0;
    int k = 0;
	  for (int i = 0; i < nation.Length; i++) if (nation[i] == (int)n && map[i] == (int)f) k++;
    return k;
  }
	
	/// <summary>
	/// Adds up the income of the field type of every cell the nation owns, so negative entries in
	/// nIncome reduce the total.
	/// </summary>
	public static int CountNationIncome(eNation n) {
	  if (!wmInstance || nation == null) return 0;
    int k = 0;
	  for (int i = 0; i < sizeX * sizeY; i++) if (nation[i] == (int)n) k += nIncome[map[i]];
    return k;
	}

	/// <summary>
	/// Arrays are sized from the generator's vertex counts, after mapGenerator.Init has run.
	/// </summary>
	public IEnumerator Start() {
    sizeX = mapGenerator.vertX;
    sizeY = mapGenerator.vertZ;

		mapGenerator.Init();

		map = new int[sizeX * sizeY];
		labels = new uint[sizeX * sizeY];
		level = new int[sizeX * sizeY];
		nation = new int[sizeX * sizeY];
		InitNations();
		yield break;
	}
}
