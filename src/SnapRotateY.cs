/*
 * Rounds the world yaw to the nearest multiple of gridAngle every frame in the editor. In play
 * mode it snaps once and removes itself.
 */
using UnityEngine;
using System; 

[Serializable]
[ExecuteInEditMode()]
public class SnapRotateY : MonoBehaviour{
	public int gridAngle=60;
	//==============================================
	void Start (){
		if(Application.isPlaying){
			Snap();
			Destroy(this);
		}
		
	}
	//==============================================
	public virtual void Snap(){ 
		Vector3 angles=transform.eulerAngles;
		// Example: gridAngle 60 and yaw 100. 100/60 rounds to 2, which gives 120.
		angles.y=Mathf.Round(angles.y/gridAngle)*gridAngle;
		transform.eulerAngles=angles;
	}	
	//==============================================
	void Update (){
		Snap();
	}	
}
