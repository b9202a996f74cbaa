/*
 * An empty component with no fields and only an empty Main.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitEditor : MonoBehaviour
{
	public virtual void Main() { }
}
