/*
 * Builds a vertex-coloured grid mesh of vertX by vertZ points and later recolours single points.
 * Init must run before SetColor, because it creates the mesh and the colors array.
 */
using UnityEngine;

// The world map's grid: one vertex per field, coloured by its nation.
[System.Serializable]
public class MapGenerator : MonoBehaviour
{
	public int vertX = 25;
	public int vertZ = 25;
	private Mesh mesh;
	private Color[] colors;

	public void Init()
	{
		Vector3[] vertices = new Vector3[vertX * vertZ];
		colors = new Color[vertices.Length];
		// Each cell takes two triangles, so six indices: 25 by 25 points need 24*24*6 = 3456.
		int[] triangles = new int[(vertX - 1) * (vertZ - 1) * 6];
		int t = 0;
		for (int y = 0; y < vertZ; y++)
			for (int x = 0; x < vertX; x++)
			{
				int i = x + y * vertX;
				// Cube coordinates sum to zero, hence z = -x - y; points sit one unit up.
				vertices[i] = Map.Cube2World(new Vector3(x, y, -x - y)) + Vector3.up;
				colors[i] = Color.clear;
				if (x + 1 < vertX && y + 1 < vertZ)
				{
					triangles[t++] = i;
					triangles[t++] = i + vertX;
					triangles[t++] = i + 1;
					triangles[t++] = i + vertX;
					triangles[t++] = i + vertX + 1;
					triangles[t++] = i + 1;
				}
			}
		mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh = mesh;
	}

	public void SetColor(Vector3 pos, Color c)
	{
		// (3, 2) is index 3 + 2*25 = 53 by default; reassigning the array updates the mesh.
		colors[(int)pos.x + (int)pos.y * vertX] = c;
		mesh.colors = colors;
	}
}
