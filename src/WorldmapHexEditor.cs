/*
 * Empty component with no fields or methods, so it adds no behavior.
 */
using UnityEngine;

[System.Serializable]
public class WorldmapHexEditor : MonoBehaviour {
}
