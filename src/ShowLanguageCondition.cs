/*
 * Shows or hides an object by comparing the current language from Trl against a list. The match
 * can be inverted, or the object can be destroyed when the condition fails. Awake acts only when
 * destruction is requested. OnEnable checks again and switches box colliders and renderers on this
 * object and its children. Every component it switches off is stored in two lists, so
 * ResetDisabled can later switch back exactly those.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShowLanguageCondition : MonoBehaviour {
	public string[] showForLanguage;
    public bool reverseShowCondition;  //if true, the object will be enabled (visible) if language doesnt match expression
	public bool destroyIfNotShow;  //destorys game object if my condition is not fulfilled

	/// <summary>
	/// Holds the last applied state, so a later call with the same result skips the work.
	/// </summary>
	protected bool currEnabled = true;
	
	//renderers and colliders disabled by OnEnable
	protected List<BoxCollider> disabledColliders = new List<BoxCollider>();
	protected List<Renderer> disabledRenderers = new List<Renderer>();

    private bool firstCheck=true;
    //==================================================================================
    void Awake()
    {
        // Passing fromAwake means only the destroy branch acts here. Enabling or disabling waits
        // for OnEnable.
        if (destroyIfNotShow) UpdateShow(true, false);
    }
	//==================================================================================
	void OnEnable()
	{		
        UpdateShow(false, true);
	}
	//==================================================================================
	public virtual void UpdateShow(bool fromAwake, bool fromOnEnable )
	{
        bool foundMatch = false;
        // With reversal the default is to show, and a match flips it to hidden. Example: list
        // {en}, language EN, reverse true. The case-insensitive comparison matches, so foundMatch
        // becomes false.
        if (reverseShowCondition) foundMatch = true;
		for(int i=0; i<showForLanguage.Length; i++ )
		{
			if( string.Equals( showForLanguage[i], Trl.GetLanguage(), System.StringComparison.OrdinalIgnoreCase) ){
                foundMatch = !reverseShowCondition;
				break;
			}
		}
		if(foundMatch) {
            if (!fromAwake)            EnableCollidersAndRenderers(true, fromOnEnable);
		} else
		{
            if (destroyIfNotShow) {
				// Returns at once, so no components are switched on an object that is being
				// destroyed.
				Destroy( gameObject ); return; }
            if (!fromAwake)            EnableCollidersAndRenderers(false, fromOnEnable);
		}
	}
	
	//==============================================================================
	private void EnableCollidersAndRenderers( bool enable, bool fromOnEnable ){
		BoxCollider bc=null;
		Renderer r=null;
		// When called from OnEnable, components switched off earlier are switched back on first
		// and the early return is skipped. The state is therefore applied from scratch each time
		// the object is enabled.
		if(fromOnEnable) ResetDisabled();
		if(enable==currEnabled && !fromOnEnable ) return;
		currEnabled=enable;
		
		if(!enable){
			disabledColliders.Clear();
			
			Component[] bcs = GetComponents(typeof(BoxCollider));
			foreach (Component bk in bcs) {
				bc=bk as BoxCollider;
				bc.enabled=false;
				disabledColliders.Add(bc);
			}		
			
			// cycle through all children
			bcs = GetComponentsInChildren(typeof(BoxCollider),true);
			foreach (Component bk in bcs) {
				bc=bk as BoxCollider;
				bc.enabled=false;
				disabledColliders.Add(bc);
			}		
			
			
			disabledRenderers.Clear();
			Component[] rs = GetComponents(typeof(Renderer));
			foreach (Component bk in rs) {
				r=bk as Renderer;
				r.enabled=false;
				disabledRenderers.Add(r);
			}		
			
			// cycle through all children
			rs = GetComponentsInChildren(typeof(Renderer),true);
			foreach (Component bk in rs) {
				r=bk as Renderer;
				r.enabled=false;
				disabledRenderers.Add(r);
			}	
			
		}else{
			ResetDisabled();
		}
	}
	//==================================================================================
	public virtual void ResetDisabled(){
		
		for(int i=0; i<disabledColliders.Count; i++ ){
			// An entry may have been destroyed since it was stored. Unity's null check skips such
			// entries.
			if(disabledColliders[i]) disabledColliders[i].enabled=true;
		}
		disabledColliders.Clear();
		
		for(int i=0; i<disabledRenderers.Count; i++ ){
			if(disabledRenderers[i]) disabledRenderers[i].enabled=true;
		}
		disabledRenderers.Clear();
	}
}
