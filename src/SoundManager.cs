/*
 * Plays sounds through one global instance. The instance is created lazily from a prefab and kept
 * across scene loads. For each request it finds a SoundPack child by effect type, picks a clip and
 * plays it on one of a small pool of AudioSources. The static Play and PlayLooped create the
 * instance on first use. The fade methods use the instance directly, so Init or a play call must
 * come first. Volume is the sound slider times the pack's multiplier.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[Serializable]
public class SoundManager : MonoBehaviour {
	/// <summary>
	/// Filled by InitLocal from SoundPack components on direct children, in child order.
	/// </summary>
	private SoundPack[] soundPack;
	public GameObject source;
	
	/// <summary>
	/// A pool of three sources. When all of them are busy, the quietest one is reused.
	/// </summary>
	private AudioSource[] sources;	
	
	[NonSerialized]
	public static SoundManager instance;
	[NonSerialized]
	private static bool destroyed = false;
	//============================================
	public virtual void OnDestroy()
		{
		}
	//============================================
	static SoundManager()
	{
	}

	
	//=============================================================
	public static bool IsDestroyed(){
		return destroyed;
	}
	
	//============================================
	public static void Init(){
		if(instance) return;
		if(IsDestroyed()){ Debug.LogError("SoundManager.Init called after destroyed"); return;}
		
		// The prefab must carry a SoundManager with SoundPack children and a source object that
		// holds an AudioSource.
		GameObject go=Instantiate(Resources.Load("_PARAMETERS/SoundManager") as GameObject) as GameObject;
		DontDestroyOnLoad(go);
		instance=go.GetComponent(typeof(SoundManager)) as SoundManager;	
		instance.InitLocal();
	}
	//============================================
	void InitLocal(){
		int i=0;
		// Two passes: the first counts packs to size the array, and the second fills it.
		foreach(Transform t in transform){
			if(t.GetComponent(typeof(SoundPack))) i++;
		}
		if(i==0) Debug.LogError("Missing SoundPack  children in SoundManager object"); 
		soundPack=new SoundPack[i ];
		
		i=0;
		foreach(Transform t in transform){
			if(t.GetComponent(typeof(SoundPack))) { soundPack[i]=t.GetComponent(typeof(SoundPack)) as SoundPack; i++; }
		}

		sources =new AudioSource[3];
		sources[0]= source.GetComponent(typeof(AudioSource)) as AudioSource;
		// Each pool entry is a clone of the source object, parented under the manager so it
		// persists together with it.
		for(int j=0; j<3; j++ ){
				GameObject go=Instantiate(instance.source) as GameObject;
				sources[j]= go.GetComponent(typeof(AudioSource)) as AudioSource;
				go.transform.parent = transform;
		}


	}
	//============================================
	public static AudioSource Play(eSoundFX type,GameObject go){
		if(!instance) Init();			

		return instance.Play(type,go,false);
	}	
	//============================================
	public static AudioSource PlayLooped(eSoundFX type,GameObject go){
		if(!instance) Init();			

		return instance.Play(type,go,true);
	}
	//============================================
	AudioSource Play(eSoundFX type,GameObject go,bool looped){
		// Returns null and plays nothing when the sound slider is below 0.1 or the type is none.
		// Callers must handle a null source.
		if(MUI_data.GetFloat(eSlider.sound)<0.1f || type==eSoundFX.none) return null;
		AudioSource audio=instance.FindSource();
		if(!audio) { Debug.LogError( "Free Audio Source not found!"); return null;}
		SoundPack sp=instance.FindSoundPack( type );
		if(!sp) { Debug.LogError( "soundpack  not found: "+type ); return null;}
		AudioClip clip=sp.GetClip();
		if(!clip) { Debug.LogError( "sound clip  not found: "+type ); return null;}
		
		audio.clip=clip;
        // The source is moved to the caller's object, so go must not be null.
        audio.transform.position = go.transform.position;
		audio.volume=MUI_data.GetFloat(eSlider.sound)*sp.volumeMul;
		
		// Pitch is spread evenly around 1. For example, 20 percent gives Range(90,110)*0.01, which
		// is 0.9 to 1.1.
		if(sp.pitchVariationInPercent>0) audio.pitch= 0.01f* UnityEngine.Random.Range(100f-sp.pitchVariationInPercent/2, 100f+sp.pitchVariationInPercent/2);
		else audio.pitch=1;
		
		// Looped sounds start at a random offset within the first second. One-shot sounds start at
		// the beginning.
		if(looped) audio.time=UnityEngine.Random.Range(0,1f);
		else audio.time=0;
		
		audio.loop=looped;
		audio.Play(); 
		return audio;		
	}
	//============================================
	public virtual AudioSource FindSource(){
		// An idle source is preferred. Otherwise the one with the lowest volume is taken. The
		// starting bound of 1.1 is above the maximum volume of 1, so any live source qualifies.
		foreach(AudioSource a in sources){
			if(a && !a.isPlaying) return a;
		}
		
		AudioSource aa=null;
		float bb=1.1f;
		foreach(AudioSource a in sources){
			if(a && bb>a.volume) { aa=a; bb=a.volume; }
		}
		
		return aa;
	}
	//============================================
	public virtual SoundPack FindSoundPack(eSoundFX type){
		foreach(SoundPack sp in soundPack){
			// The first pack with a matching type wins. Later packs of the same type are never
			// used.
			if(sp && sp.type==type) return sp;
		}
		
		return null;
	}
	//============================================
	public static void FadeOutDelayed(AudioSource sound,float time,float delay){
		instance.FadeOutStart(sound,time,delay);
	}
	//============================================
	public static void FadeOut(AudioSource sound,float time){
		instance.FadeOutStart(sound,time,0);
	}
	//============================================
	public virtual void FadeOutStart(AudioSource sound,float time,float delay){
		StartCoroutine(FadeOutCO(sound,time,delay));
	}
	//============================================
	public virtual IEnumerator FadeOutCO(AudioSource sound,float time,float delay) {
		if(delay>0)yield return new WaitForSeconds(delay);
		if(!sound) yield break;
		// Very short fades stop the sound at once instead of dividing by a time close to zero.
		if(time<0.05f){	sound.Stop(); yield break;}
		
		float vol=sound.volume;
		// Linear fade. For example, a start volume of 0.8 over 2 seconds drops by 0.4 per second.
		float volDec=vol/time	;
		while( vol>0){
			vol=vol-Time.deltaTime*volDec;
			// Values at or below 0.05 are written as 0, so the last steps are silent.
			sound.volume=vol<=0.05f? 0:vol;
			yield return null;
		}
		sound.Stop();
	}

}
