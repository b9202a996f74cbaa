/*
 * Grid snap for the editor only. In play mode the component removes itself without snapping. In
 * the editor, Update snaps the position on each axis to multiples of that axis's step whenever
 * isActive is set.
 */
using UnityEngine;
using System; 

[Serializable]
[ExecuteInEditMode()]
public class SnapY : MonoBehaviour{
	public bool isActive=true;
	public float snapX=1f;
	public float snapY=1f;
	public float snapZ=1f;
	
	
	//==============================================
	void Start (){
		if(Application.isPlaying){
			Destroy(this);
		}
		
	}
	//=============================================================
	public virtual void Snap(){
		Vector3 v= transform.position;

		// Truncates toward zero rather than rounding. With step 1, x=2.7 becomes 2 and -2.7
		// becomes -2. An axis whose step is 0 or less stays unchanged.
		if(snapX>0) v.x= (Mathf.Abs(v.x)-Mathf.Repeat( Mathf.Abs(v.x),snapX ))*Mathf.Sign(v.x);
		if(snapY>0) v.y= (Mathf.Abs(v.y)-Mathf.Repeat( Mathf.Abs(v.y),snapY ))*Mathf.Sign(v.y);
		if(snapZ>0) v.z= (Mathf.Abs(v.z)-Mathf.Repeat( Mathf.Abs(v.z),snapZ ))*Mathf.Sign(v.z);
		
		transform.position=v;
	}	
	//==============================================
	void Update (){
		if(isActive) Snap();
	}	
}
