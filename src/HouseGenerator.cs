/*
 * Builds a house procedurally from mesh pieces loaded out of Resources, with every random choice
 * drawn from Unity's Random. SetSeed or NextSeed sets Random.seed and calls Init. Init destroys
 * the previous house and instantiates a new root. It then stacks a base, ground-floor doors and
 * windows on the sides enabled in the side mask, a random number of storeys with walls, balconies
 * or windows, and finally a roof. Each piece is a clone of an activated template object (block,
 * blockBase or blockWall) with a mesh assigned, and the templates are switched off again at the
 * end. The mesh arrays are static, loaded once and shared by every generator.
 */
using UnityEngine;

[System.Serializable]
public class HouseGenerator : MonoBehaviour 
{
	public GameObject block;
	public GameObject blockBase;
	public GameObject blockWall;
	public GameObject rootPrefab;
	
	/// <summary>
	/// Written to Random.seed before Init runs, so the generated layout depends on this value;
	/// NextSeed steps it by one.
	/// </summary>
	public int seed;
	
	[System.NonSerialized]
	public static Mesh[] @base;
	[System.NonSerialized]
	public static Mesh[] floor;
	[System.NonSerialized]
	public static Mesh[] roof;
	[System.NonSerialized]
	public static Mesh[] balcony_short;
	[System.NonSerialized]
	public static Mesh[] balcony_long;
	[System.NonSerialized]
	public static Mesh[] chimney;
	[System.NonSerialized]
	public static Mesh[] door;
	[System.NonSerialized]
	public static Mesh[] window;
	[System.NonSerialized]
	public static Mesh[] wall_long;
	[System.NonSerialized]
	public static Mesh[] wall_short;
	
	/// <summary>
	/// Current house object; Init destroys it before rebuilding, and every added piece is parented
	/// under it.
	/// </summary>
	public GameObject root;
	
	/// <summary>
	/// Bit mask of sides that get openings: 1 places pieces at +z, 2 at +x, 4 at -z, 8 at -x; e.g.
	/// 5 decorates only the +z and -z sides.
	/// </summary>
	public int side = 1;
	public float scale = 1;
	/// <summary>
	/// Vertical scale of every piece and the multiplier for storey height.
	/// </summary>
	public float scaleH = 1;
	/// <summary>
	/// Storey count is drawn from floorMin to floorMax, both inclusive.
	/// </summary>
	public int floorMin = 0;
	public int floorMax = 3;
	
	public bool doors = true;
	public bool balcony = true;
	
	public virtual void Start(){
    }
	
	public virtual void SetSeed(int s)
	{
		seed = s;
		Random.seed = s;
		Init();
	}
	
	public virtual void NextSeed()
	{
		seed += 1;
		Random.seed = seed;
		Init();
	}
	
	public virtual void LoadMeshes(){
		// Loads only once per run, because the arrays are static.
		if (@base != null) return;
		@base = LoadM("base");
		floor = LoadM("floor");
		roof = LoadM("roof");
		balcony_short = LoadM("balcony_short");
		balcony_long = LoadM("balcony_long");
		chimney = LoadM("chimney");
		door = LoadM("door");
		window = LoadM("window");
		wall_long = LoadM("wall_long");
		wall_short = LoadM("wall_short");
	}
	
	/// <summary>
	/// Scans p_house_&lt;name&gt;_0, _1 and so on until the first missing index or 32, and returns
	/// exactly the meshes found. If _0 to _2 exist, it returns length 3; a gap in the numbering
	/// stops the scan, and a missing _0 gives an empty array.
	/// </summary>
	public virtual Mesh[] LoadM(string mName) 
	{
        Mesh[] list = new Mesh[32];
		int i;
		
		for (i = 0; i < 32; i++) {
			list[i] = Resources.Load("House/Parts/p_house_" + mName + "_" + i) as Mesh;
			if (list[i] == null) break;
		}
		
		// Trimmed copy, so M only picks from meshes that actually loaded.
		Mesh[] result = new Mesh[i];
		for (int k = 0; k < i; k++)
			result[k] = list[k];
				
		return (result);
	}
	
	
	/// <summary>
	/// Random element; with an empty array Range(0,0) gives 0 and the index is out of range.
	/// </summary>
	public virtual Mesh M(Mesh[] m){
		return m[Random.Range(0,m.Length)];
	}
	
	/// <summary>
	/// The template must carry a MeshFilter, or the cast target is null.
	/// </summary>
	public virtual void SetMesh(GameObject go, Mesh m)
	{
		((MeshFilter)go.GetComponent(typeof(MeshFilter))).mesh = m;
	}
	
	
	public virtual void Add(Mesh[] m, Vector3 pos, Quaternion rot, float scale)
	{				
		Add(M(m), pos, rot, scale);
	}
	
	/// <summary>
	/// Clones the block template at pos and rot. Width and depth come from the argument, while
	/// height always uses scaleH. Door and window calls pass 1 here, so those pieces keep unit size
	/// even though their offsets are scaled. If no root exists yet, the new piece becomes the root
	/// under this transform.
	/// </summary>
	public virtual void Add(Mesh m, Vector3 pos, Quaternion rot, float scale)
	{
		GameObject go = (GameObject)Object.Instantiate(block, pos, rot);
		go.transform.localScale = new Vector3(scale, scaleH, scale);
		if (root)
			go.transform.parent = root.transform;
		else
        {
			go.transform.parent = this.transform;
            root = go;
        }
		
		SetMesh(go, m);
		
		go.SetActive(true);
	}
	
	/// <summary>
	/// Same as Add but clones blockBase and picks the mesh itself.
	/// </summary>
	public virtual void AddBase(Mesh[] m, Vector3 pos, Quaternion rot, float scale)
	{
		GameObject go = (GameObject)Object.Instantiate(blockBase, pos, rot);
		go.transform.localScale = new Vector3(scale, scaleH, scale);
		if (root)
			go.transform.parent = root.transform;
		else
        {
			go.transform.parent = this.transform;
            root = go;
        }
		
		SetMesh(go, M(m));
		
		go.SetActive(true);
	}
	
	/// <summary>
	/// Same as Add but clones blockWall with the given mesh.
	/// </summary>
	public virtual void AddWall(Mesh m, Vector3 pos, Quaternion rot, float scale)
	{
		GameObject go = (GameObject)Object.Instantiate(blockWall, pos, rot);
		go.transform.localScale = new Vector3(scale, scaleH, scale);
		if (root)
			go.transform.parent = root.transform;
		else
        {
			go.transform.parent = this.transform;
            root = go;
        }
		
		SetMesh(go, m);
		
		go.SetActive(true);
	}
	
	
	/// <summary>
	/// Integer Range excludes its upper bound, so R(2) returns 0 or 1 and serves as a coin flip.
	/// </summary>
	public virtual int R(int i)
	{
		return Random.Range(0,i);
	}
	
	public virtual float R(float i)
	{
		return Random.Range(0,i);
	}
	
	public virtual float R(float a, float b)
	{
		return Random.Range(a,b);
	}
	
	
	public virtual void Init(){
		LoadMeshes();
	
		// Templates are activated so that their clones come out active; they are deactivated at
		// the end so the templates themselves stay hidden.
		block.SetActive(true);
		blockBase.SetActive(true);
		blockWall.SetActive(true);
		
		// Removes the old house at once, so its pieces are gone before the new ones appear.
		if (root) Object.DestroyImmediate(root);
		root = null;
		root = (GameObject)Object.Instantiate(rootPrefab, transform.position, transform.rotation);
		
		// Four rotations facing the generator's forward, right, back and left.
		Quaternion rot1 = Quaternion.LookRotation(transform.forward);
		Quaternion rot2 = Quaternion.LookRotation(transform.right);
		Quaternion rot3 = Quaternion.LookRotation(-transform.forward);
		Quaternion rot4 = Quaternion.LookRotation(-transform.right);
		
		Vector3 pos = transform.position;
		// Storey height in unscaled units.
		float h = 3;
		
		AddBase(@base, pos, rot1, scale);
		
		float offset;
		// Door and window trade places by coin flip. With scale 2 and offset -1.5, the door sits
		// at x=-3 and the window at x=+3, both at z=10.
		if ((side & 1) > 0) {
			offset = 1.5f;
			if (R(2) > 0) offset *= -1;
			if (this.doors) Add(door, pos + new Vector3(scale*offset, 0, scale*5), rot1, 1);
			
			Add(window, pos + new Vector3(scale*(-offset), 0.9f, scale*5), rot1, 1);
		}
		if ((side & 4) > 0) {
			offset = 1.5f;
			if (R(2) > 0) offset *= -1;
			if (this.doors) Add(door, pos + new Vector3(scale*offset, 0, scale*-5), rot3, 1);
			
			Add(window, pos + new Vector3(scale*(-offset), 0.9f, scale*-5), rot3, 1);
		}
		
		// Long sides get a centred door and two windows at z ±3, which are not multiplied by
		// scale.
		if ((side & 2) > 0) {
			
			if (this.doors) Add(door, pos + new Vector3(scale*(3.5f), 0, 0), rot2, 1);
			
			Add(window, pos + new Vector3(scale*(3.5f), 0.9f, -3), rot2, 1);
			Add(window, pos + new Vector3(scale*(3.5f), 0.9f, 3), rot2, 1);
		}
		if ((side & 8) > 0) {
			
			if (this.doors) Add(door, pos + new Vector3(scale*(-3.5f), 0, 0), rot4, 1);
			
			Add(window, pos + new Vector3(scale*(-3.5f), 0.9f, -3), rot4, 1);
			Add(window, pos + new Vector3(scale*(-3.5f), 0.9f, 3), rot4, 1);
		}
		
		// Lifts past the ground floor by (3+0.5)*scaleH, e.g. 3.5 when scaleH is 1.
		pos.y += (h+0.5f)*scaleH;
		
		// The integer Range upper bound is exclusive, hence +1.
		int floors = Random.Range(floorMin, floorMax + 1);
		
		// Storeys 0 and 1 share one floor mesh; from storey 2 on, each storey draws a new one.
		Mesh m = M(floor);
		for (int i = 0; i < floors; i++)
		{
			if (i > 1)
				m = M(floor);
			AddWall(m, pos, rot1, scale);
			
			if ((side & 1) > 0)
				MakeFloorShort(h, pos, rot1, scale, 5);
			if ((side & 2) > 0)
				MakeFloorLong(h, pos, rot2, scale, 3.5f);
			if ((side & 4) > 0)
				MakeFloorShort(h, pos, rot3, scale, -5);
			if ((side & 8) > 0)
				MakeFloorLong(h, pos, rot4, scale, -3.5f);
			// The next storey starts h*scaleH higher.
			pos.y += h*scaleH;
		}
		
		// With at least one storey, any roof mesh can be picked; with none, only indices 0 to 2
		// can, which needs at least three roof meshes. The roof then faces front or back by coin
		// flip.
		int range = roof.Length;
		if (floors < 1) range = 3;
		range = R(range);
		
		if (R(2) > 0)
			Add(roof[range], pos, rot1, scale);
		else
			Add(roof[range], pos, rot3, scale);
		
		root.name = "house";
		
		block.SetActive(false);
		blockBase.SetActive(false);
		blockWall.SetActive(false);
	}
	
	/// <summary>
	/// r in 0..99: exactly 20 gives a plain wall (1 in 100). Other values below 65 give a balcony
	/// when balconies are enabled. Everything else gives windows.
	/// </summary>
	public virtual void MakeFloorShort(float h, Vector3 pos, Quaternion rot, float scale, float w)
	{
		int r = R(100);
		if (r == 20)
			Add(wall_short, pos + new Vector3(0,0,scale*w), rot, scale);
		else if (r < 65 && this.balcony)
			Add(balcony_short, pos + new Vector3(0,0,scale*w), rot, scale);
		else {
			// One mesh for all windows on this side: either three at x 0 and ±2, or two at ±1.5,
			// scaled.
			Mesh m = M(window);
			if (R(2) > 0)
			{
				Add(m, pos + new Vector3(0,0.8f,scale*w), rot, 1);
				Add(m, pos + new Vector3(scale*2,0.8f,scale*w), rot, 1);
				Add(m, pos + new Vector3(scale*-2,0.8f,scale*w), rot, 1);
			} else {
				Add(m, pos + new Vector3(scale*1.5f,0.8f,scale*w), rot, 1);
				Add(m, pos + new Vector3(scale*-1.5f,0.8f,scale*w), rot, 1);
			}
		}
	}
	
	/// <summary>
	/// r below 20 gives a wall (20 in 100), 20 to 59 a balcony if enabled, and the rest four
	/// windows.
	/// </summary>
	public virtual void MakeFloorLong(float h, Vector3 pos, Quaternion rot, float scale, float w)
	{
		int r = R(100);
		if (r < 20)
			Add(wall_long, pos + new Vector3(scale*w, 0, 0), rot, scale);
		else if (r < 60 && this.balcony)
			Add(balcony_long, pos + new Vector3(scale*w, 0, 0), rot, scale);
		else {
			Mesh m = M(window);
			
			// Window spacing along z is 2.5 units, at ±1.25 and ±3.75, scaled.
			Add(m, pos + new Vector3(scale*w, 0.8f, scale*3.75f), rot, 1);
			Add(m, pos + new Vector3(scale*w, 0.8f, scale*1.25f), rot, 1);
			Add(m, pos + new Vector3(scale*w, 0.8f, scale*-1.25f), rot, 1);
			Add(m, pos + new Vector3(scale*w, 0.8f, scale*-3.75f), rot, 1);
		}
	}
}
