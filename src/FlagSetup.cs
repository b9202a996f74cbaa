/*
 * Serializable record pairing a team with three colors and a texture index.
 */
using UnityEngine;
using System; 

[Serializable]
public class FlagSetup {
	public eTeam team;
	public Color color1;
	public Color color2;
	public Color color3;
	public int textureNum;
}
