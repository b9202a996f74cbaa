/*
 * Empty component whose only method, Main, does nothing.
 */
using UnityEngine;

[System.Serializable]
public class VoiceManagerEditor : MonoBehaviour
{			
	void Main ()
	{
	}
}
