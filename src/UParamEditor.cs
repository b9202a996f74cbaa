/*
 * An empty MonoBehaviour whose only member is a no-op Main.
 */
using System;
using UnityEngine;

[Serializable]
public class UParamEditor : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
