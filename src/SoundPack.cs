/*
 * Holds the clips for one effect type, along with volume and pitch settings. GetClip picks one
 * clip at random.
 */
using UnityEngine;
using System;


[Serializable]
public class SoundPack : MonoBehaviour {
	public AudioClip[] clip;
	public eSoundFX type;
	public float volumeMul=1f;
	public int pitchVariationInPercent;
	
	
	//============================================
	public virtual AudioClip GetClip(){
		// Returns null when no clips are assigned. The int Range excludes its upper bound, so the
		// index stays in range.
		return (clip==null || clip.Length<1)? null:(clip[UnityEngine.Random.Range(0,clip.Length ) ]);		
	}


}
