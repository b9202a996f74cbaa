/*
 * Shows a confirmation text with the name and teleport cost of the unit given to SetUnit, and
 * TeleportNow passes that unit to Teleport.CreateUnit, so SetUnit must run first.
 */
using UnityEngine;

[System.Serializable]
public class TeleportConfirmWindow : MonoBehaviour
{
	private Unit unit;
	public TextMesh text;
	
	public virtual void SetUnit(Unit u)
	{
		unit = u;
		text.text = Trl.GetFormat("tTeleportConfirm", unit.uName, string.Empty + u.TeleportCost());
	}
	
	public virtual void TeleportNow()
	{
		Teleport.CreateUnit(unit);
	}
}
