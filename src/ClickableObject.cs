/*
 * Sends a Click message to this object when a press and release both hit it with no drag in
 * between. It can also move the object to the house layer at start.
 */
using System;
using UnityEngine;

[Serializable]
public class ClickableObject : MonoBehaviour
{
	private bool clicked;

	public bool setHouseLayer;

	public ClickableObject()
	{
		this.setHouseLayer = true;
	}

	public virtual void Start()
	{
		if (setHouseLayer) this.gameObject.layer = LayerMask.NameToLayer("house");
	}

	public virtual void Update()
	{
		// A drag between press and release cancels the click.
		if (MUI_Input.drag && clicked) clicked = false;
		if (MUI_Input.bUp && clicked) {
			if (MUI_Input.hitObjectUp == this.gameObject) gameObject.SendMessage("Click");
			clicked = false;
		} else if (MUI_Input.hitObject && MUI_Input.hitObject == this.gameObject) clicked = true;
	}

	public virtual void Main()
	{
	}
}
