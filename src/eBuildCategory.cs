/*
 * Build categories; num follows gate, so its value of five counts them.
 */
using UnityEngine;

[System.Serializable]
public enum eBuildCategory
{
	wall,	// 0
	tower,	// 1
	house,	// 2
	misc,	// 3
	gate,	// 4
	num,	// 5
}
