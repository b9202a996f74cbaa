/*
 * Builds a mesh of random triangular flakes once at start and animates it through a global shader
 * float. Each frame, Update shows or hides the renderer according to a settings check and advances
 * _SnowY. It also turns the object to the camera's yaw and moves it back onto the camera when it
 * drifts more than 20 units away. It destroys the object once the mission turn passes 8.
 */
using UnityEngine;
using System; 

[Serializable]
public class Snow : MonoBehaviour{
	public int flakesCount=500;
	public float snowY;
	
	private Vector3[] vertices;
	private int[] triangles;
	private Color[] colors;
	private Vector2[] uv;
	
	//==============================================
	void Start (){
		Init();
		
	}
	//==============================================
	void Update (){
			// The setting is read every frame, so a change applies at once. A hidden renderer
			// skips all the animation below.
			if(renderer.enabled!=MUI_data.Get(eCheck.snow))renderer.enabled=MUI_data.Get(eCheck.snow);
			if(!renderer.enabled)return;
			
			snowY=snowY+Time.deltaTime*5;
			float yy=CameraMove.tp.localEulerAngles.y;
			Vector3 angles=transform.localEulerAngles;
			angles.y=yy;
			transform.localEulerAngles=angles;
			// The value wraps to 0 after passing 500, which is about 100 seconds at 5 per second.
			if(snowY>500)snowY=0;			
			Shader.SetGlobalFloat ("_SnowY", snowY);
			if(Vector3.SqrMagnitude(transform.position - CameraMove.tp.position)>400) transform.position=CameraMove.tp.position;
			if(Mission.turn>8)Destroy(this.gameObject);
	}
	//=============================================================
	public virtual void Init(){ 
		
		int noOfFlakes = flakesCount;
		
		float range = 50;
		float size = 0.15f;
		
		
		// add a mesh and set variables
		vertices = new Vector3[noOfFlakes*3];
		colors = new Color[noOfFlakes*3];
		uv=new Vector2[noOfFlakes*3];
		
		// Each flake owns three vertices and three indices, so index k points directly at vertex
		// k.
		triangles = new int[noOfFlakes*3];
		
		
		//loop through and generate snowflakes
		for (int i = 0; i < noOfFlakes; i++) {

				// Flakes fill a local box 50 wide and 50 deep, with x and z from -25 to 25, and 50
				// high, with y from 0 to 50.
				float randomX = UnityEngine.Random.Range(-range,range)/2;
				float randomZ = UnityEngine.Random.Range(-range,range)/2;
				float randomY = UnityEngine.Random.Range(0,range);
				// Alpha starts at 0. Only the tip vertex of each flake gets 1 added below.
				Color randomColor = new Color(UnityEngine.Random.Range(0.0f,1f),UnityEngine.Random.Range(0.0f,1.0f),UnityEngine.Random.Range(0.6f,1.0f),0);
				int j = i*3;
				int j1 = j+1;
				int j2 = j1+1;
				float size2 = size*UnityEngine.Random.Range(0.8f,1.0f);
				vertices[ j ]= new Vector3(  randomX,   randomY, randomZ+size2);
				vertices[ j1 ]= new Vector3( randomX-size2, randomY, randomZ );
				vertices[ j2 ]= new Vector3( randomX+size2, randomY, randomZ);	
						
				triangles[ j ] = j;
				triangles[ j1 ] = j1;
				triangles[ j2 ] = j2;		
				
				colors[j] = randomColor+new Color(0,0,0,1);
				colors[j1] = randomColor;
				colors[j2] = randomColor;		
					
				// Even and odd flakes use two different UV triangles. The odd ones are shifted by
				// half a tile and reach past 1 in u.
				if(i%2==0){
				uv[j]= new Vector2(0.5f,1 );
				uv[j1]= new Vector2(0,0 );
				uv[j2]= new Vector2(1,0 );
				}else{
				uv[j]= new Vector2(1,0 );
				uv[j1]= new Vector2(1.5f,1 );
				uv[j2]= new Vector2(0.5f,1 );					
				}	
		}
		
		UpdateMesh();
		
	}
	//==============================================
	public virtual void UpdateMesh() {
                MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
                if( filter == null ) { 
					Debug.LogError("MeshFilter not found!");
					return;
		}
                // create mesh
                filter.mesh = new Mesh();

                // apply mesh, color and UVs
                Mesh mesh = filter.sharedMesh;
                if(!mesh) mesh = new Mesh();
                mesh.Clear();
                mesh.vertices = vertices;
                mesh.colors = colors;
                mesh.uv = uv;
                mesh.triangles = triangles;

                // recalculate normals
                mesh.RecalculateNormals();
                // Bounds are recomputed from the new vertices, so culling covers the whole flake
                // box.
                mesh.RecalculateBounds();
	}
}
