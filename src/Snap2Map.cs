/*
 * Keeps the object on the map grid every frame in the editor. In play mode it snaps once and then
 * removes itself. The round trip through Map cube coordinates moves x and z, and the original
 * height is restored afterwards.
 */
using UnityEngine;
using System; 

[Serializable]
[ExecuteInEditMode()]
public class Snap2Map : MonoBehaviour{
	//==============================================
	void Start (){
		if(Application.isPlaying){
			Snap();
			Destroy(this);
			return;
		}
		
	}
	//=============================================================
	public virtual void Snap(){
		float yy= transform.position.y;
		transform.position=Map.Cube2World( Map.World2Cube( transform.position)); 
		Vector3 pos=transform.position;
		pos.y=yy;
		transform.position=pos;
	}	
	//==============================================
	void Update (){
		Snap();
	}	
}
