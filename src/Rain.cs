/*
 * Builds a mesh of random rain-drop triangles, toggles its renderer from a settings check, and
 * scrolls a global shader value to animate the drops. It can keep near the camera and match the
 * camera's yaw. It spawns lightning at random intervals and destroys itself after mission turn 8.
 */
using UnityEngine;
using System;

[Serializable]
public class Rain : MonoBehaviour
{
    public int dropsCount = 300;
    
    private float time;
    public GameObject lightningPrefab;
    private float rainY;
    
    public bool followCamera = true;
    
    private Vector3[] vertices;
    private int[] triangles;
    private Vector2[] uv;
    
    public virtual void Awake ()
    {
        // The first lightning strike can come no sooner than five seconds after Awake.
        time = Time.time + 5;
    }

    public virtual void Start ()
    {
        Init();
        if (followCamera) transform.position = CameraMove.tp.position;
    }
    

    public virtual void Update ()
    {
        bool start = MUI_data.Get(eCheck.useRain);
        if (GetComponent<Renderer>().enabled != start) GetComponent<Renderer>().enabled = start;
        // When rain is turned off, this return also skips the lightning and the turn-8
        // self-destroy.
        if (!GetComponent<Renderer>().enabled) return;

        if (Time.timeScale > 0) {
            // _RainY rises by 1.5 per second and wraps within 0–2; it does not advance while time
            // is paused.
            rainY = rainY + Time.deltaTime * 1.5f;
            if (rainY > 2) rainY = rainY - 2;
            Shader.SetGlobalFloat("_RainY", rainY);
        }

        if (followCamera) {
            // A squared distance of 400 means 20 units; the rain snaps to the camera only after
            // drifting that far.
            if (Vector3.SqrMagnitude(transform.position - CameraMove.tp.position) > 400) transform.position = CameraMove.tp.position;
            float ry = CameraMove.tp.localEulerAngles.y;
            Vector3 u = transform.localEulerAngles;
            u.y = ry;
            transform.localEulerAngles = u;
        }
        if (Time.time > time && lightningPrefab) {
            // The next strike comes 15–34 seconds later, scaled by timeScale.
            time = Time.time + UnityEngine.Random.Range(15, 35) * Time.timeScale;
            Vector3 pos;
            // Integer offsets up to ±30 in x and ±20 in z around the camera; the height is then
            // taken from the map.
            if (followCamera) pos = CameraMove.tp.position + new Vector3(UnityEngine.Random.Range(-30, 30), 0, UnityEngine.Random.Range(-20, 20));
            else pos = transform.position;

            pos.y = Map.GetH(pos);

            Instantiate(lightningPrefab, pos, Quaternion.identity);
        }
        if (Mission.turn > 8) Destroy(gameObject);
    }
    

    public virtual void Init ()
    {
        int v = dropsCount;
        float w = 50;
        float y = 0.06F;
        
        // Each drop is one triangle with its own three vertices, so every array holds dropsCount *
        // 3 entries.
        vertices = new Vector3[v * 3];
        uv = new Vector2[v * 3];
        triangles = new int[v * 3];
        for (int a = 0; a < v; a++) {
            float x = UnityEngine.Random.Range(-w, w);
            float z = UnityEngine.Random.Range(-w, w) / 2;
            float t2 = UnityEngine.Random.Range(0, w);
            
            int i = a * 3;
            int i2 = i + 1;
            int i3 = i2 + 1;
            
            float t = y;
            // The top vertex sits at height 50, shifted by 20 in x and z, over a base 0.12 wide at
            // height 0, so the drops fall slanted; x spans ±50 and z spans ±25.
            vertices[i] = new Vector3(x + 20, 50, z + 20);
            vertices[i2] = new Vector3(x - t, 0, z);
            vertices[i3] = new Vector3(x + t, 0, z);
            
            triangles[i] = i;
            triangles[i2] = i2;
            triangles[i3] = i3;
            
            // The UVs cycle through three horizontal thirds by a % 3 and five vertical bands by a
            // % 5, so neighbouring drops look different.
            float tx = (a % 3) * 0.333F;
            float ty = (a % 5) * 0.7F;
            
            uv[i] = new Vector2(tx + 0.15F, ty + 1);
            uv[i2] = new Vector2(tx, ty);
            uv[i3] = new Vector2(tx + 0.333F, ty);
        }
        
        UpdateMesh();
    }
    
    
    public virtual void UpdateMesh ()
    {
        MeshFilter mf = (MeshFilter) GetComponent(typeof(MeshFilter));
        if (mf == null) {
            Debug.LogError("MeshFilter not found!");
            return;
        }
        // A fresh mesh is assigned and then read back through sharedMesh, so the filling below
        // goes into that new instance.
        mf.mesh = new Mesh();
        Mesh mesh = mf.sharedMesh;
        if (!mesh) mesh = new Mesh();
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }
}
