/*
 * Builds each worldmap hex as a flat mesh whose UVs pick one tile from a texture atlas. On start,
 * a hex registers with Worldmap the terrain that matches its inspector tile index. After
 * UpdateNow, every hex compares the field stored at its position with its tile and rebuilds the
 * mesh when they differ. index2Field maps a tile to its terrain, and field2Index maps a terrain
 * back to a tile.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class WorldmapHex : MonoBehaviour
{
	[System.NonSerialized]
	public static int[] field2Index = // index to replace hex at
		{
			 0, 13, 20, 11, 1, 15, 12, 16, 5, 14, 3, 22, 21, 24
		};
	/// <summary>
	/// Indexed by eField; a zero keeps the hex's current tile. The zero for towerRuin also stops
	/// the lookup before field2Index, which has one entry fewer.
	/// </summary>
	[System.NonSerialized]
	public static int[] canUpdate =
		{
			 1,  0,  1,  1, 0,  1,  1,  1, 1,  1, 0,  1,  1,  1, 0
		};
	
	[System.NonSerialized]
	public static eField[] index2Field =
		{
		eField.empty, eField.river, eField.river, eField.lake, eField.empty, eField.mine, eField.river, eField.river, eField.river, eField.river, eField.village, eField.hills, eField.town, eField.mountains,
		eField.capitol, eField.village, eField.castle, eField.mountains, eField.mountains, eField.empty, eField.forest, eField.hillsEmpty, eField.hillsRich, eField.mountains, eField.forestSmall, eField.mountains, eField.mountains, eField.mountains,
		eField.mountains, eField.mountains, eField.mountains, eField.mountains, eField.mountains
		};
	
	[System.NonSerialized]
	private static bool updateIcons;
	
	public static void UpdateNow() { updateIcons = true; }
	
	private IEnumerator ClearUpdate()
	{
		// Waiting one frame lets every hex's Update see the flag before it is cleared.
		yield return null;
		updateIcons = false;
	}
	
	public float hexSize = 5.0f;
	public int hexesOnTexture = 5;
	public int index;
	
	private int[] trs = {0,1,2, 0,2,3, 0,3,4, 0,4,5};
	
	public virtual IEnumerator Start()
	{
		yield return null;
		yield return null;
		if (index >= index2Field.Length) index = 0;
		Worldmap.SetField(Map.World2Cube(transform.position), (int)index2Field[index]);
	}
	
	public virtual void Update()
	{
		if (!WorldmapHex.updateIcons) return;
		StartCoroutine(ClearUpdate());
		
		var field = Worldmap.GetField(Map.World2Cube(transform.position));
		if (field == eField.mine) Debug.Log("mine1");
		if (WorldmapHex.canUpdate[(int)field] < 1) return;
		var i = WorldmapHex.field2Index[(int)field];
		if (field == eField.mine) Debug.Log("mine2 " + i);
		if (i == index) return;
		if (field == eField.mine) Debug.Log("mine3");
		index = i;
		GenerateMesh();
	}
	
	public virtual void GenerateMesh()
	{
		var meshFilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		if (meshFilter == null) { Debug.LogError("MeshFilter not found!"); return; }
		
		// hexSize is the width across flats and hSize the corner radius: a hexSize of 5 gives 2.5
		// and about 2.89.
		var hs = hexSize / 2;
		var hSize = hexSize / Mathf.Sqrt(3);
		
		Vector3[] v = new Vector3[6];
		v[0] = new Vector3(-hs, 0f, hSize/2);
		v[1] = new Vector3(0f, 0f, hSize);
		v[2] = new Vector3(hs, 0f, hSize/2);
		v[3] = new Vector3(hs, 0f, -hSize/2);
		v[4] = new Vector3(0f, 0f, -hSize);
		v[5] = new Vector3(-hs, 0f, -hSize/2);
		hs = 0.5f / this.hexesOnTexture;
		hSize = hs * 2 / Mathf.Sqrt(3);
		// Atlas rows step 1.5 tile radii and odd rows shift half a tile: with 5 tiles per row,
		// index 7 is row 1, column 2, so xp is 0.4 + 0.1 = 0.5.
		var xp = hs*2 * (index % this.hexesOnTexture);
		var yp = (1 + (index / this.hexesOnTexture)) * 1.5f * hSize;
		if ((index / this.hexesOnTexture) % 2 > 0) xp += hs;
		Vector2[] uvs = new Vector2[6];
		uvs[0] = new Vector2(xp, yp);
		uvs[1] = new Vector2(xp+hs, yp+hSize/2);
		uvs[2] = new Vector2(xp+2*hs, yp);
		uvs[3] = new Vector2(xp+2*hs, yp-hSize);
		uvs[4] = new Vector2(xp+hs, yp-hSize*1.5f);
		uvs[5] = new Vector2(xp, yp-hSize);
		
		var mesh = meshFilter.mesh;
		mesh.Clear();
		
		mesh.vertices = v;
		mesh.uv = uvs;
		mesh.triangles = trs;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}
}
