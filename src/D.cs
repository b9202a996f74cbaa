/*
 * Passes a message straight to Unity's Debug.Log.
 */
using UnityEngine;

[System.Serializable]
public class D
{
	public static void Log(string s)
	{
		Debug.Log(s);
	}
}
