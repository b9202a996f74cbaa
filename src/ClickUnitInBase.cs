/*
 * Shows the unit window when a press and its release land on the same object that has a Unit, and
 * hides the window on any other release.
 */
using System;
using UnityEngine;

[Serializable]
public class ClickUnitInBase : MonoBehaviour
{
	private GameObject downGO;

	private Unit downU;

	public virtual void Start()
	{
		MUI_Input.AddLayer("unit");
		MUI_Input.AddLayer("ground");
	}

	public virtual void Update()
	{
		if (MUI_Input.bUp) {
			if (downU && downGO == MUI_Input.hitObjectUp) UnitWindow.Show(this.downU);
			else UnitWindow.Hide();
		} else if (MUI_Input.hitObject) {
			// Records the pressed object; downU is null when that object has no Unit.
			this.downU = (Unit)MUI_Input.hitObject.GetComponent(typeof(Unit));
			this.downGO = MUI_Input.hitObject;
		}
	}

	public virtual void Main()
	{
	}
}
