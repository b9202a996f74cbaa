/*
 * Fills a unit slot with portrait, count, name and stats, and opens a teleport confirmation window
 * for that unit when the slot holds at least one.
 */
using UnityEngine;

[System.Serializable]
public class UI_UnitSlot : MonoBehaviour
{
	public GameObject portrait;
	public GameObject counter;
	public TextMesh uName;
	public TextMesh uStats;
	public GameObject confirmWindow;
	
	private Unit unit;
	
	private int count;
	
	public virtual void Setup(Unit u, int c)
	{
		unit = u;
		count = c;
		
		// An empty slot loses its collider, so it cannot be clicked.
		if (count < 1) (gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider).enabled = false;
		counter.SendMessage("Print", count);
		portrait.renderer.material = unit.portrait;
		uName.text = Trl.Get(unit.uName);
		uName.gameObject.SendMessage("TextChanged");
		uName.gameObject.SendMessage("Calculate");
		uStats.text = unit.GetTextForUnitSlot();
		confirmWindow.SetActive(false);
	}
	
	public virtual void CallTeleportConfirmation()
	{
		if (count < 1) return;
		confirmWindow.SetActive(true);
		confirmWindow.SendMessage("SetUnit", unit);
	}
}
