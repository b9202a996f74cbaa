/*
 * Lists the teleports Skirmish uses to place the player hero when this start group is chosen.
 */
using UnityEngine;

[System.Serializable]
public class SkirmishTeleports : MonoBehaviour
{
	public Teleport[] teleports;
}
