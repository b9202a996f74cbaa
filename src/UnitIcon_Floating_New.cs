/*
 * Draws a unit's floating marker as one procedural mesh of textured quads: a party-colored frame,
 * a condition bar, a stack counter, a level cell, a unit icon and a row of armor pips. SetUnit
 * builds the mesh at once. After that, Update checks once a second, destroys the marker when the
 * unit is gone or dead, and rebuilds only when condition, count, party or map armor changed. Every
 * frame the marker eases toward a point above the unit and faces the camera, and on a zoom change
 * it picks a scale and the height y used by that easing.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitIcon_Floating_New : MonoBehaviour
{
	private Unit unit;
	private float time;
	private float zoom;
	private float y;
	private Vector3[] vertices;
	private Color[] colors;
	private Vector2[] uv;
	private Vector2[] uv2;
	private int[] triangles;

	/// <summary>
	/// These cached values are what BuildMesh draws; with no unit set they are used as they stand,
	/// with color as the frame tint.
	/// </summary>
	public int index;
	public int race;
	public int counter;
	public int level;
	public float hp;
	public Color color;
	public eParty party;
	public bool hero;
	public float armorMap;

	private Mesh mesh;

	public UnitIcon_Floating_New()
	{
		// A zoom of -1 makes the first Update run the scale branch unless CameraMove.zoom is also
		// -1.
		zoom = -1f;
		y = 0.5f;
		counter = 1;
		level = 1;
		hp = 1f;
	}

	public virtual void Awake()
	{
		time = Time.time + 1f;
	}

	public virtual void OnEnable()
	{
		// Snaps to the unit on re-enable so the easing in Update does not start from a stale
		// position.
		if (unit) transform.position = unit.transform.position + Vector3.up * y;
	}

	public virtual void Update()
	{
		if (time < Time.time)
		{
			// Destroy takes effect after this frame's update, so the rest of Update still runs;
			// time is reset only by the next block, when the unit exists.
			if (!unit || unit && !unit.IsAlive()) Destroy(gameObject);
		}
		if (time < Time.time && unit)
		{
			time = Time.time + 1f;
			// Level, race, hero and icon index are not compared, so a change in those alone does
			// not trigger a rebuild.
			if (hp != unit.GetCondition() || counter != unit.count || party != unit.party || armorMap != Map.GetArmor(unit.pos)) BuildMesh();
		}
		// At 60 frames a second, a factor of deltaTime times 3 closes about 5% of the remaining
		// gap each frame.
		if (unit) transform.position = Vector3.Lerp(transform.position, unit.transform.position + Vector3.up * y, Time.deltaTime * 3);

		transform.rotation = CameraMove.t.rotation;
		if (CameraMove.zoom != zoom)
		{
			zoom = CameraMove.zoom;
			if (MUI_data.Get(eCheck.is_Draggable))
			{
				transform.localScale = new Vector3(1, 1, 1) * 2;
				y = 0.5f;
			}
			else if (zoom < 0.7f)
			{
				transform.localScale = new Vector3(1, 1, 1) * 1.2f;
				y = 2f;
			}
			else
			{
				transform.localScale = new Vector3(1, 1, 1) * 2;
				y = 0.5f;
			}
			if (unit && unit.simple) y = 0.4f;
		}
	}

	public virtual void SetUnit(Unit u)
	{
		unit = u;
		BuildMesh();
		time = Time.time + 1f;
	}

	public virtual void BuildMesh()
	{
		Color iconColor;
		if (unit)
		{
			armorMap = Map.GetArmor(unit.pos);
			race = (int)unit.race;
			counter = unit.count;
			// upgradeVal minus one serves as a zero-based column in the level strip.
			level = unit.upgradeVal - 1;
			hp = unit.GetCondition();
			index = unit.iconIndex;
			party = unit.party;
			hero = unit.hero;
			iconColor = Party.GetIconColor((int)unit.party, unit.hero);
			if (unit.party == eParty.player && !unit.CanDoSomething()) iconColor = new Color(0.6f, 0.6f, 0.6f);
		}
		else iconColor = color;
		// Each full 10 of map armor adds one pip of 4 vertices and 6 indices; for example, armor
		// 25 gives 2 pips, so 28 vertices and 42 indices including the five fixed quads.
		var armorCount = (int)(armorMap / 10);
		var vertexCount = 20 + armorCount * 4;
		vertices = new Vector3[vertexCount];
		colors = new Color[vertexCount];
		uv = new Vector2[vertexCount];
		uv2 = new Vector2[vertexCount];
		triangles = new int[30 + armorCount * 6];
		var frame = new Vector4(-1f, 1f, 1f, -1f);
		// The bar grows right from -0.7 by 1.4 times condition: condition 1 reaches 0.7, and 0.5
		// ends at 0.
		var hpBar = new Vector4(-0.7f, 0.94f, -0.7f + hp * 1.4f, 0.77f);
		var counterRect = new Vector4(-0.92f, 0.62f, -0.54f, 0.24f);
		var levelRect = new Vector4(0.53f, 0.63f, 0.93f, 0.23f);
		var iconRect = new Vector4(-0.6f, 0.4f, 0.6f, -0.8f);
		var armorHalfWidth = 0.15f;
		// Shifts the first pip left so the row is centred: with 2 pips of width 0.3 the first
		// spans -0.3 to 0, and the loop places the second at 0 to 0.3.
		var armorOffset = (armorCount - 1) * armorHalfWidth;
		var armorRect = new Vector4(-armorHalfWidth - armorOffset, 1.35f, armorHalfWidth - armorOffset, 0.96f);
		// Overlays sit on z = -0.02, a separate plane from the frame at z = 0.
		var depth = -0.02f;
		// The icon atlas is an 8 by 8 grid of 0.125 cells read from the top: index 10 gives column
		// 2, row 1, so u = 0.25 and v runs from 0.875 down to 0.75.
		var iconU = index % 8 * 0.125f;
		var iconV = 1 - index / 8 * 0.125f;
		float heroOffset;
		if (hero) heroOffset = 0.5f;
		else heroOffset = 0;

		vertices[0] = new Vector3(frame.x, frame.y, 0f);
		// The frame's uv picks a 0.25-wide cell, with the row chosen by race and a shift of 0.5
		// right for heroes; the overlay quads use only a 0.01 corner of uv and take their art from
		// uv2.
		uv[0] = new Vector2(heroOffset, 1 - race * 0.125f);
		uv2[0] = new Vector2(0f, 0.125f);
		vertices[1] = new Vector3(frame.z, frame.y, 0f);
		uv[1] = new Vector2(0.25f + heroOffset, 1 - race * 0.125f);
		uv2[1] = new Vector2(0.0625f, 0.125f);
		vertices[2] = new Vector3(frame.x, frame.w, 0f);
		uv[2] = new Vector2(heroOffset, 0.875f - race * 0.125f);
		uv2[2] = new Vector2(0f, 0.0625f);
		vertices[3] = new Vector3(frame.z, frame.w, 0f);
		uv[3] = new Vector2(0.25f + heroOffset, 0.875f - race * 0.125f);
		uv2[3] = new Vector2(0.0625f, 0.0625f);

		vertices[4] = new Vector3(hpBar.x, hpBar.y, depth);
		uv[4] = new Vector2(0f, 0.01f);
		uv2[4] = new Vector2(0.375f, 0.125f);
		vertices[5] = new Vector3(hpBar.z, hpBar.y, depth);
		uv[5] = new Vector2(0.01f, 0.01f);
		uv2[5] = new Vector2(0.5f, 0.125f);
		vertices[6] = new Vector3(hpBar.x, hpBar.w, depth);
		uv[6] = new Vector2(0f, 0f);
		uv2[6] = new Vector2(0.375f, 0.0625f);
		vertices[7] = new Vector3(hpBar.z, hpBar.w, depth);
		uv[7] = new Vector2(0.01f, 0f);
		uv2[7] = new Vector2(0.5f, 0.0625f);

		vertices[8] = new Vector3(counterRect.x, counterRect.y, depth);
		uv[8] = new Vector2(0f, 0.01f);
		// Counter cells are 0.05 wide and indexed by count, so count 3 reads 0.15 to 0.2.
		uv2[8] = new Vector2(counter * 0.05f, 0.0625f);
		vertices[9] = new Vector3(counterRect.z, counterRect.y, depth);
		uv[9] = new Vector2(0.01f, 0.01f);
		uv2[9] = new Vector2((counter + 1) * 0.05f, 0.0625f);
		vertices[10] = new Vector3(counterRect.x, counterRect.w, depth);
		uv[10] = new Vector2(0f, 0f);
		uv2[10] = new Vector2(counter * 0.05f, 0f);
		vertices[11] = new Vector3(counterRect.z, counterRect.w, depth);
		uv[11] = new Vector2(0.01f, 0f);
		uv2[11] = new Vector2((counter + 1) * 0.05f, 0f);

		vertices[12] = new Vector3(levelRect.x, levelRect.y, depth);
		uv[12] = new Vector2(0f, 0.01f);
		// Level cells are 1/16 wide, so level 2 reads 0.125 to 0.1875.
		uv2[12] = new Vector2(level * 1f / 16, 0.125f);
		vertices[13] = new Vector3(levelRect.z, levelRect.y, depth);
		uv[13] = new Vector2(0.01f, 0.01f);
		uv2[13] = new Vector2((level + 1) * 1f / 16, 0.125f);
		vertices[14] = new Vector3(levelRect.x, levelRect.w, depth);
		uv[14] = new Vector2(0f, 0f);
		uv2[14] = new Vector2(level * 1f / 16, 0.0625f);
		vertices[15] = new Vector3(levelRect.z, levelRect.w, depth);
		uv[15] = new Vector2(0.01f, 0f);
		uv2[15] = new Vector2((level + 1) * 1f / 16, 0.0625f);

		vertices[16] = new Vector3(iconRect.x, iconRect.y, depth);
		uv[16] = new Vector2(0f, 0.01f);
		uv2[16] = new Vector2(iconU, iconV);
		vertices[17] = new Vector3(iconRect.z, iconRect.y, depth);
		uv[17] = new Vector2(0.01f, 0.01f);
		uv2[17] = new Vector2(iconU + 0.125f, iconV);
		vertices[18] = new Vector3(iconRect.x, iconRect.w, depth);
		uv[18] = new Vector2(0f, 0f);
		uv2[18] = new Vector2(iconU, iconV - 0.125f);
		vertices[19] = new Vector3(iconRect.z, iconRect.w, depth);
		uv[19] = new Vector2(0.01f, 0f);
		uv2[19] = new Vector2(iconU + 0.125f, iconV - 0.125f);

		var offset = 0;
		for (var i = 0; i < armorCount; i++)
		{
			offset = i * 4;
			armorOffset = i * 2 * armorHalfWidth;
			vertices[20 + offset] = new Vector3(armorRect.x + armorOffset, armorRect.y, depth);
			uv[20 + offset] = new Vector2(0f, 0.01f);
			uv2[20 + offset] = new Vector2(0.3125f, 0.125f);
			vertices[21 + offset] = new Vector3(armorRect.z + armorOffset, armorRect.y, depth);
			uv[21 + offset] = new Vector2(0.01f, 0.01f);
			uv2[21 + offset] = new Vector2(0.375f, 0.125f);
			vertices[22 + offset] = new Vector3(armorRect.x + armorOffset, armorRect.w, depth);
			uv[22 + offset] = new Vector2(0f, 0f);
			uv2[22 + offset] = new Vector2(0.3125f, 0.0625f);
			vertices[23 + offset] = new Vector3(armorRect.z + armorOffset, armorRect.w, depth);
			uv[23 + offset] = new Vector2(0.01f, 0f);
			uv2[23 + offset] = new Vector2(0.375f, 0.0625f);
		}
		var vertexColor = new Color(1f, 1f, 1f, 1f);
		offset = 8;
		for (; offset < 20; offset++)
		{
			colors[offset] = vertexColor;
		}
		colors[0] = iconColor;
		colors[1] = iconColor;
		colors[2] = iconColor;
		colors[3] = iconColor;
		// The thresholds are strict, so a condition of exactly 0.3 or 0.7 takes the middle color.
		if (hp > 0.7f) vertexColor = new Color(90f, 221f, 0f, 255f) / 255f;
		else if (hp < 0.3f) vertexColor = new Color(230f, 0f, 0f, 255f) / 255f;
		else vertexColor = new Color(230f, 180f, 0f, 255f) / 255f;
		colors[4] = vertexColor;
		colors[5] = vertexColor;
		colors[6] = vertexColor;
		colors[7] = vertexColor;
		vertexColor = new Color(0.6f, 1f, 0.4f, 1f);
		for (offset = 20; offset < 20 + armorCount * 4; offset++) colors[offset] = vertexColor;
		var triangleIndex = 0;
		// Each quad's vertices are ordered top-left, top-right, bottom-left, bottom-right, which
		// gives triangles (0,1,2) and (2,1,3).
		for (offset = 0; offset < 20 + armorCount * 4; offset += 4)
		{
			triangles[triangleIndex + 0] = offset + 0;
			triangles[triangleIndex + 1] = offset + 1;
			triangles[triangleIndex + 2] = offset + 2;
			triangles[triangleIndex + 3] = offset + 2;
			triangles[triangleIndex + 4] = offset + 1;
			triangles[triangleIndex + 5] = offset + 3;
			triangleIndex += 6;
		}
		UpdateMesh();
	}

	private void UpdateMesh()
	{
		var meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		if (meshFilter == null) Debug.LogError("MeshFilter not found!");
		else
		{
			mesh = meshFilter.mesh;
			// Clearing first matters because the vertex count varies with armor; triangles are
			// assigned last so their indices match the new vertex array.
			mesh.Clear();
			mesh.vertices = vertices;
			mesh.colors = colors;
			mesh.uv = uv;
			mesh.uv2 = uv2;
			mesh.triangles = triangles;
			// Bounds are fixed to a 2-unit cube around the origin rather than computed from the
			// vertices.
			mesh.bounds = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(2f, 2f, 2f));
			mesh.RecalculateNormals();
		}
	}

	public virtual void Main() { }
}
