/*
 * Snaps a house to the map grid. The scale is fixed, the yaw is rounded to one of six directions,
 * and the house is placed so the point 2.5 units behind it sits on a cell. In play mode it snaps
 * once, waits one frame, marks the cells 2.5 units in front and behind as house with shadow 0.1,
 * and removes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System; 

[Serializable]
[ExecuteInEditMode()]
public class Snap2MapHouse : MonoBehaviour{
	
	//==============================================
	public virtual IEnumerator Start() {
		if(Application.isPlaying){
			Snap();
			yield return null;			

			
			Vector3 mPos=Map.World2Cube( transform.position+transform.forward*2.5f ); 
			Map.Set( mPos ,eMapObject.house);
			Map.SetShadow(mPos,0.1f);

			mPos=Map.World2Cube( transform.position-transform.forward*2.5f ); 
			Map.Set( mPos ,eMapObject.house);
			Map.SetShadow(mPos,0.1f);


			Destroy(this);
			yield break;
		} 
	}
	
	
	//=============================================================
	public virtual void Snap(){
		transform.localScale =new Vector3(0.7f, 0.8f, 0.9f);
		

		float yy=transform.position.y;
		int angle=(int)transform.localEulerAngles.y;		
		if(angle<0) angle+=360;
		// Each 60-degree band maps to its odd multiple of 30. For example, 75 becomes 90 and 359
		// becomes 330.
		if(angle<60) angle=30; else if(angle<120) angle=90; else if(angle<180) angle=150; else if(angle<240) angle=210; else if( angle<300) angle=270; else angle=330;
		Vector3 angles=transform.localEulerAngles;
		angles.y=angle;
		transform.localEulerAngles=angles;
		
		// The rear point is snapped instead of the pivot. The pivot is then moved back out by 2.5
		// along the newly rotated forward.
		transform.position=Map.Cube2World( Map.World2Cube( transform.position -2.5f*transform.forward) ); 
		transform.position=transform.position+2.5f*transform.forward;
		Vector3 pos=transform.position;
		pos.y=yy;
		transform.position=pos;
	}	
	//==============================================
	void Update (){
		Snap();
	}	
}
