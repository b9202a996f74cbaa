/*
 * Removes this button at start if the player has already unlocked its race.
 */
using UnityEngine;

public class UnlockRaceButton : MonoBehaviour 
{
 public eRace race = eRace.greenskin;
 
 public void Start ()
 {
  if(Player.HasRaceUnlocked(race)) Destroy(gameObject);
 }
 
}
