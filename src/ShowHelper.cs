/*
 * Turns this object's children on or off according to a condition, either a tutorial step or a
 * total star count equal to param. Update checks the condition again every frame, and the object's
 * scale pulses while it is shown. Start records the original scale and hides everything.
 */
using UnityEngine;
using System;

[Serializable]
public class ShowHelper : MonoBehaviour{
	public eShowCondition showWhen;
	public int param;
	
	
	private Vector3 scale;
	private bool visible;
	
	//==============================================
	void Start(){
		// The pulse in Update scales from this captured value.
		scale=transform.localScale;
		Hide();
	}
	//=============================================================
	public virtual void Hide(){
		SetVisible(false);
	}
	//=============================================================
	public virtual void Show(){
		SetVisible(true);
	}
	//=============================================================
	public virtual void SetVisible( bool b ){
		visible=b;
		foreach(Transform tr in transform){
			tr.gameObject.SetActive(visible);
		}
	}
	//=============================================================
    void Update (){
		
		if(visible){	//hide if the condition no longer holds
			if(showWhen==eShowCondition.tutorialStep && param!=Tutorial.step || showWhen==eShowCondition.stars && param!=MissionManager.GetAllStars() ){
				Hide();
			}
		}else{
			// Because && binds tighter than ||, the no-tutorial requirement applies only to the
			// stars case. A star condition therefore never appears while a tutorial runs.
			if( showWhen==eShowCondition.tutorialStep && param==Tutorial.step  || showWhen==eShowCondition.stars && param==MissionManager.GetAllStars() &&!Tutorial.tutorial ){
				Show();
			}
		}
		
		// Scale swings between 0.9 and 1.0 of the original: sin=1 gives 0.95+0.05=1.0, and sin=-1
		// gives 0.9.
		if(visible) transform.localScale=scale*( 0.95f+0.05f*Mathf.Sin(Time.time*4));
	}		
}
