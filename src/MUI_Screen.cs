/*
 * Passes through Unity's current screen width and height in pixels.
 */
using UnityEngine;

[System.Serializable]
public class MUI_Screen : MonoBehaviour
{
	public static int width { get { return Screen.width; } }
	public static int height { get { return Screen.height; } }
}
