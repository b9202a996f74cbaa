/*
 * Builds one mesh of thin triangular blades scattered over an elliptical patch, with each blade's
 * base edge laid along the camera's right axis so the blades face the view. Awake hides the
 * renderer and schedules the first check, and Update then checks about once a second. It rebuilds
 * the blades through Init whenever the camera's right vector differs from the one used for the
 * last build, and it shows or hides the renderer from the grass setting. Init fills the vertex,
 * uv, colour and index arrays, and UpdateMesh then loads them into the MeshFilter's mesh.
 */
using UnityEngine;

[System.Serializable]
public class Reed : MonoBehaviour
{
	public int count = 100;
	public Vector2 spread = new Vector2(5,5);

	public float w = 0.1f;
	public float h = 2.0f;

	float time;
	Vector3 rotation = Vector3.zero;
	Vector3[] vertices;
	Color[] colors;
	int[] triangles;
	Vector2[] uv;

	[System.NonSerialized]
	public static float[] ah = new float[] { 0.5f, 0.7f, 1, 1, 1, 1, 1, 0.7f, 0.5f, 0.3f };

	public void  Awake ()
	{
		// The random 0.7 to 1.3 second offset spreads the first rebuild of many instances across
		// different frames.
		time = Time.time + Random.Range(0.7f,1.3f);
		renderer.enabled=false;
	}

	public void Update()
	{
		if(time < Time.time)
		{
			time = Time.time + 1.0f;
			if(rotation != CameraMove.tp.right)
				Init();

			renderer.enabled = MUI_data.Get(eCheck.Grass);
		}
	}

	public void  Init()
	{
		Vector3 o = CameraMove.tp.right * w/2;
		o.z *= -1;

		int N = count;
		
		vertices = new Vector3[N*3];
		uv = new Vector2[N*3];
		colors = new Color[N*3];
		triangles = new int[N*3];
		rotation = CameraMove.tp.right;

		for(int i = 0; i < N; ++i)
		{
			Vector2 p = Random.insideUnitCircle * Random.Range(0.4f,1.0f);
			// Blades are tallest at the centre: a point at the centre gives 1.0 and one on the
			// circle edge gives 0.3, while length 0.5 gives 0.3 + 0.7 * 0.75 = 0.825.
			float sa = 0.3f+ 0.7f*(1 - p.sqrMagnitude);
			// Halving keeps every root within plus or minus spread/2, the rectangle drawn by
			// OnDrawGizmos.
			p /= 2;
			float px = p.x * spread.x;
			float pz = p.y * spread.y;
			float y = Random.Range(0.8f,1.2f) * h * sa;
			
			int n = i*3;
			int n1 = n+1;
			int n2 = n1+1;
			
			// The tip is jittered by up to five blade widths on x and z, while the two ground
			// vertices sit half a width on either side of the root.
			vertices[n] = new Vector3(px + Random.Range(-1.0f,1.0f)*w*5, y, pz +Random.Range(-1.0f,1.0f)*w*5);
			vertices[n1] = new Vector3(px, 0.0f, pz) - o;
			vertices[n2] = new Vector3(px,0.0f,pz)+ o;
			
			// The index order n1, n, n2 fixes the triangle's winding.
			triangles[n] = n1;
			triangles[n1] = n;
			triangles[n2] = n2;

			colors[n] = new Color(Random.Range(0.0f,1.0f), Random.Range(0.0f, 0.6f), Random.Range(0.0f, 0.4f), 1 - h * 0.28f);
			
			colors[n1] = Color.black;		
			colors[n2] = Color.black;

			uv[n] = new Vector2(0.5f, 1);
			uv[n1] = new Vector2(0.0f, 0.0f);
			uv[n2] = new Vector2(1.0f, 0.0f);
		}
		
		UpdateMesh();
	}
	
	public void  UpdateMesh()
	{
		MeshFilter meshFilter = (MeshFilter)GetComponent((typeof(MeshFilter)));
		if(meshFilter == null) {
			Debug.LogError("MeshFilter not found!");
			return;
		}
		Mesh mesh = meshFilter.mesh;
		if(!mesh)
			mesh = new Mesh();		
		
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		// Draws the spread rectangle centred on the object, then eleven vertical lines across its
		// width whose heights follow ah scaled by h, to preview the blade profile.
		Vector3 p = transform.position + transform.right * spread.x/2 + transform.forward * spread.y/2;

		Vector3 n = p - transform.forward * spread.y;
		Gizmos.DrawLine(p, n);
		p = n - transform.right * spread.x;
		Gizmos.DrawLine(p, n);
		n = p + transform.forward * spread.y;
		Gizmos.DrawLine(p, n);
		p = n + transform.right * spread.x;
		Gizmos.DrawLine(p, n);

		p = transform.position - transform.right * spread.x/2;
		n = p +  Vector3.up * h * 0.3f;
		Gizmos.DrawLine(p, n);

		for(int i = 0; i < 10; ++i)		
		{
			p += transform.right * spread.x / 10;
			n = p + Vector3.up * h * ah[i];
			Gizmos.DrawLine(p, n);
		}
	}
}
