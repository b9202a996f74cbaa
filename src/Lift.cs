/*
 * Keeps a static registry of lifts and moves a lift's platform to a target height. Each lift
 * registers on Start, GetLift finds one near a position, and Move is a coroutine for the caller to
 * start.
 */
using System;
using UnityEngine;

[Serializable]
public class Lift : MonoBehaviour
{
	public Transform platform;

	[NonSerialized]
	public static Lift[] lifts;

	public virtual void Start()
	{
		Lift.Register(this);
	}

	public static void Register(Lift lift)
	{
		// The registry has 32 slots. A lift takes the first empty or destroyed slot, and extra
		// lifts are not registered.
		if (Lift.lifts == null) Lift.lifts = new Lift[32];
		for (int i = 0; i < Lift.lifts.Length; i++) {
			if (!Lift.lifts[i]) {
				Lift.lifts[i] = lift;
				break;
			}
		}
	}

	public static Lift GetLift(Vector3 pos)
	{
		if (Lift.lifts == null) return null;
		foreach (Lift lift in Lift.lifts) {
			if (lift) {
				Vector3 offset = lift.platform.position - pos;
				offset.y = 0f;
				// Only horizontal distance counts: a platform within 8 units in X and Z matches at
				// any height.
				if (offset.sqrMagnitude < 64) return lift;
			}
		}
		return null;
	}

	public virtual float GetH()
	{
		return this.platform.position.y;
	}

	public virtual System.Collections.IEnumerator Move(float h)
	{
		// Aims 0.1 above h and moves at 15 units per second; the last frame can pass the target by
		// one step.
		h += 0.1f;
		if (this.platform.position.y < h) {
			while (this.platform.position.y < h) {
				float y = this.platform.position.y + Time.deltaTime * 15f;
				Vector3 position = this.platform.position;
				position.y = y;
				this.platform.position = position;
				yield return null;
			}
		} else if (this.platform.position.y > h) {
			while (this.platform.position.y > h) {
				float y = this.platform.position.y - Time.deltaTime * 15f;
				Vector3 position = this.platform.position;
				position.y = y;
				this.platform.position = position;
				yield return null;
			}
		}
	}

	public virtual void Main()
	{
	}
}
