/*
 * Component that tags its game object with a team.
 */
using UnityEngine;
using System;

[Serializable]
public class Team : MonoBehaviour
{
	public eTeam team;
	
}
