using UnityEngine;

// A button of the UI: Click sends its message to the target, with the parameter that MUI_SetParam gave it; SetEnabled(false) turns it off.
[System.Serializable]
public class MUI_click_SendMessage : MonoBehaviour
{
	public GameObject target;
	public string message = string.Empty;
	public bool useParam;
	public int param;
	private bool disabled;

	public virtual void Click()
	{
		if (disabled || !target) return;
		if (useParam) target.SendMessage(message, param);
		else target.SendMessage(message);
	}

	public virtual void MUI_SetParam(int p)
	{
		param = p;
		useParam = true;
	}

	public virtual void SetEnabled(bool e)
	{
		disabled = !e;
	}
}
