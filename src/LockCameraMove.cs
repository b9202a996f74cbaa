/*
 * Sets the shared activated flag while this component is enabled and clears it when disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class LockCameraMove : MonoBehaviour
{
	[NonSerialized] public static bool activated = false;

	public virtual void OnEnable()
	{
		LockCameraMove.activated = true;
	}

	public virtual void OnDisable()
	{
		LockCameraMove.activated = false;
	}

	public virtual void Main()
	{
	}
}
