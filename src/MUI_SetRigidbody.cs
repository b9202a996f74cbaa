using System;
using UnityEngine;

[Serializable]
public class MUI_SetRigidbody : MonoBehaviour
{
	/// <summary>
	/// A component whose only member is an empty Main method.
	/// </summary>
	public virtual void Main()
	{
	}
}
