/*
 * Destroys its game object at start unless the player has a base for the current race.
 */
using UnityEngine;
using System;

[Serializable]
public class OnlyWhenHaveBase : MonoBehaviour
{
	public virtual void Start ()
	{
		if (!Player.HasBaseForCurrentRace()) {
			Destroy(gameObject);	
		}
	}
}
