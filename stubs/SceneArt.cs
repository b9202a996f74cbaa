// Stand-in for the scenes' art components that are not among the game's scripts (the terrain mesh builder, sliced
// backgrounds, text layout and digit counters): they take the messages the scripts send them and draw nothing.
using UnityEngine;

public class SceneArt : MonoBehaviour
{
	void SetHMap(Texture2D map) { }
	void Init() { }
	void GenerateRockOnSlopes() { }
	void SetRock(Vector2 pos) { }
	void SetRoad(Vector2 pos) { }
	void SetShadow(Vector3 posAndValue) { }
	void Calculate() { }
	void TextChanged() { }
	void BreakNow() { }
	void Print(int value) { TextMesh t = GetComponent<TextMesh>(); if (t) t.text = "" + value; }
}
