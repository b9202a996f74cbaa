/*
 * Saves player data when leaving a base, and otherwise at most once every two seconds while
 * unsaved changes are pending.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerSave : MonoBehaviour
{
	private float lastSaveTime;
	
	public virtual void OnExitFromBase ()
	{
		Player.SaveToDisk();	
	}
	
	
	public virtual void Update ()
	{
		if (Player.IsChangesCounterRaisedSinceSave()) {
			if (Time.time - lastSaveTime > 2) {
				Player.SaveToDisk();
				lastSaveTime = Time.time;
			}
		} else {
			// The timer is reset while nothing is pending, so a fresh change waits about two
			// seconds before it is saved.
			lastSaveTime = Time.time;	
		}
	}
}
