/*
 * Moves toward a point fixed at launch at speed units per second. Within one frame's step it calls
 * Strike and destroys itself, so the target takes the damage wherever it has moved.
 */
using UnityEngine;

[System.Serializable]
public class Missile : MonoBehaviour
{
	public float speed = 30;
	protected Unit attacker;
	protected Unit target;
	protected float damage;
	protected Vector3 targetPos;
	private bool flying;

	public void SetData(Unit a, Unit t, float d)
	{
		attacker = a;
		target = t;
		Fly(t.transform.position, d);
	}

	protected void Fly(Vector3 pos, float d)
	{
		targetPos = pos;
		damage = d;
		flying = true;
		if (pos != transform.position) transform.LookAt(pos);
	}

	public void Update()
	{
		if (!flying) return;
		Vector3 dir = targetPos - transform.position;
		float step = speed * Time.deltaTime;
		// At speed 30 and 0.02 s per frame the step is 0.6, so the missile strikes from 0.6 or
		// closer.
		if (dir.magnitude > step)
		{
			transform.position += dir.normalized * step;
			return;
		}
		flying = false;
		Strike();
		Destroy(gameObject);
	}

	protected virtual void Strike()
	{
		if (target) target.Hit(damage, attacker);
	}
}
