/*
 * Makes a building a tap target that opens its house UI, and fills the ground in front of it with
 * unit models up to its upgrade's unit count. Start loads the unit prefab and parameters for the
 * upgrade and reads spawn offsets from the children of spawnUnitPos. Update handles the press and
 * release of a click, and on frames without a press it spawns at most one unit.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseHouse : MonoBehaviour
{
	public eUpgrade upgrade;

	private bool clicked;

	public Transform spawnUnitPos;

	private GameObject[] units;

	private int uCount;

	private GameObject unitPrefab;

	private UParam uParam;

	public eSoundMUI soundDown;

	private Vector3[] posU;

	public BaseHouse()
	{
		this.soundDown = eSoundMUI.es;
		// Default offsets from spawnUnitPos; index 0 is the spawn point itself.
		this.posU = new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(-5f, 0f, 0f), new Vector3(-2.5f, 0f, -5f), new Vector3(2.5f, 0f, -5f), new Vector3(5f, 0f, 0f), new Vector3(0f, 0f, -10f) };
	}

	public virtual void Start()
	{
		this.unitPrefab = Resources.Load(UnitLoader.GetPathByUpgrade(this.upgrade, 1)) as GameObject;
		this.uParam = Upgrades.GetParam((int)this.upgrade);
		this.units = new GameObject[this.uParam.maxVal + 16];
		this.gameObject.layer = LayerMask.NameToLayer("house");
		int index = 1;
		if (this.spawnUnitPos) {
			foreach (Transform t in this.spawnUnitPos) {
				// Child offsets replace the defaults from index 1 upward, so index 0 stays at the
				// spawn point.
				this.posU[index++] = t.position - this.spawnUnitPos.position;
			}
		}
	}

	public virtual void Update()
	{
		// Dragging cancels a pending click.
		if (MUI_Input.drag && this.clicked) this.clicked = false;
		if (MUI_Input.bUp && this.clicked) {
			// The click counts only if the release also hits this building.
			if (MUI_Input.hitObjectUp == this.gameObject) {
				UI_Ingame.Hide();
				UI_House.Open(this.upgrade);
			}
			this.clicked = false;
		} else if (MUI_Input.hitObject && MUI_Input.hitObject == this.gameObject) {
			this.clicked = true;
			MUI_Sound.Play(this.soundDown);
		} else if (this.uParam.unit && this.uCount < this.uParam.GetUnitsCount()) this.AddNextUnit();
	}

	public virtual void AddNextUnit()
	{
		if (!this.spawnUnitPos) return;
		// Unit k stands at offset posU[k] and is turned 150 degrees about Y. Its Team value is
		// then moved to the next eTeam entry.
		this.units[this.uCount] = (GameObject)UnityEngine.Object.Instantiate(this.unitPrefab, this.spawnUnitPos.position + this.posU[this.uCount], Quaternion.identity);
		this.units[this.uCount].transform.Rotate(0f, 150f, 0f);
		((Team)this.units[this.uCount].GetComponent(typeof(Team))).team = (eTeam)((int)((Team)this.units[this.uCount].GetComponent(typeof(Team))).team + 1);
		this.uCount++;
		CameraMove.UpdateBoundaries();
	}

	public virtual void Main()
	{
	}
}
