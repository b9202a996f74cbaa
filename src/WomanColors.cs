/*
 * Sets two material colors to independent random picks from colors, which needs at least one
 * entry.
 */
using UnityEngine;

[System.Serializable]
public class WomanColors : MonoBehaviour
{
	public Color[] colors;

	void Start()
	{
		renderer.material.SetColor("_Color1", colors[ Random.Range(0, colors.Length)]);
		renderer.material.SetColor("_Color2", colors[ Random.Range(0, colors.Length)]);
	}
}
