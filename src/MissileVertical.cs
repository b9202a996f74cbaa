using UnityEngine;

// Falls on a point (fire rain) and hits the unit on that hex.
[System.Serializable]
public class MissileVertical : Missile
{
	public void SetData(Vector3 pos, float d)
	{
		Fly(pos, d);
	}

	protected override void Strike()
	{
		Unit u = UnitManager.GetUnitAt(Map.World2Cube(targetPos));
		if (u) u.Hit(damage, null);
	}
}
