/*
 * Serializable plain record of an id, a position and an angle.
 */
using UnityEngine;
 [System.Serializable]
public class BaseElement 
{
	public int id;
	public Vector3 pos;
	public float angle;

}
