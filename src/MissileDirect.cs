using UnityEngine;

// Strikes the unit on the hex where it is placed (storm).
[System.Serializable]
public class MissileDirect : MissileVertical
{
	public void SetData(float d)
	{
		SetData(transform.position, d);
	}
}
