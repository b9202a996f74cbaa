/*
 * Plays unit voice lines through a pool of AudioSources held by one persistent manager, which is
 * created lazily from a Resources prefab. Play filters each request in turn: the effects volume, a
 * per-party flag table indexed by voice type, the unit's VoicePack (matched by ID among the
 * manager's direct children) and a cooldown per voice category. If a request passes, it plays a
 * random clip on the first idle source. PlayDelayed runs the same checks later through a
 * coroutine, while PlayClip plays a single clip on the manager's own AudioSource.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class VoiceProfile
{
	public AudioClip[] select; // Select unit
	public AudioClip[] move; // Select location
	public AudioClip[] dead;
	public AudioClip[] hit; // Called when attack others
	public AudioClip[] hitBack; // / Called when attack others
	public AudioClip[] hitWeak; // / Called when attack others
	public AudioClip[] attack; // / Called when hit
}

[System.Serializable]
public class VoiceManager : MonoBehaviour
{
	[System.NonSerialized]
	public static VoiceManager instance;

	public float selectDelaySec = 1f;

	public float moveDelaySec = 5f;

	public float hitDelaySec = 5f;

	public float attackDelaySec = 5f;

	/// <summary>
	/// Cooldown deadlines in Time.time seconds; starting at -1 lets the first request of each
	/// category through.
	/// </summary>
	private float selectTime = -1f;

	private float moveTime = -1f;

	private float hitTime = -1f;

	private float attackTime = -1f;

	public AudioSource[] audioUnit;

	private VoicePack[] pack;

	[System.NonSerialized]
	private static bool destroyed = false;

	[System.NonSerialized]
	public static bool[] playHero = new bool[]{true,true,true,true,true,true,true,false};
	[System.NonSerialized]
	public static bool[] playPlayer = new bool[]{true,true,false,false,false,true,true,false};
	[System.NonSerialized]
	public static bool[] playFriend = new bool[]{true,true,false,false,false,true,true,false};
	[System.NonSerialized]
	public static bool[] playEnemy = new bool[]{true,true,false,false,true,false,false,true};

	public virtual void OnDestroy ()
	{
	}

	public static bool IsDestroyed ()
	{
		return destroyed;
	}

	public static void  Init ()
	{
		if (instance)
			return;
		
		if (IsDestroyed ()) {
			Debug.LogError ("VoiceManager.Init called after destroyed");
			return;
		}
		
		// Only the first call builds the manager, since later calls return at the instance check;
		// the spawned object survives scene loads.
		GameObject go = (GameObject)Instantiate (Resources.Load ("_PARAMETERS/VoiceManager"));
		DontDestroyOnLoad (go);
		
		instance = (VoiceManager)go.GetComponent (typeof(VoiceManager));
		instance.InitLocal ();
	}
	
	private void InitLocal () {
		int i = 0;
		// VoicePack components on direct children are counted first so the array can be sized,
		// then a second pass fills it in the same child order.
		foreach (Transform child in transform)
			if (child.GetComponent (typeof(VoicePack)))
				i++;
		
		if(i==0)
			Debug.LogError ("Missing VoicePack  children in VoiceManager object");
		
		pack = new VoicePack[i];
		
		i = 0;
		foreach (Transform child in transform)
			if (child.GetComponent (typeof(VoicePack))) {
				pack[i] = (VoicePack)child.GetComponent (typeof(VoicePack));
				i++;
			}	
	}
		
	public virtual void GenerateObjects ()
	{
	}
	
	public virtual AudioSource GetFreeSource ()
	{
		// Returns the first non-playing source in audioUnit order, or null when every one is busy,
		// in which case Play drops the line.
		foreach (AudioSource audioSource in audioUnit)
			if (!audioSource.isPlaying)
				return audioSource;
		
		// No free sources!
		return null;
	}
		
	public static void PlayClip (AudioClip clip)
	{
		if( MUI_data.GetFloat(eSlider.Effects) < 0.1f )
			return;
		if (!instance)
			Init ();
		// Uses the manager's own AudioSource rather than the pool, so a new clip replaces one
		// still playing.
		instance.GetComponent<AudioSource>().clip = clip;
		instance.GetComponent<AudioSource>().volume = MUI_data.GetFloat( eSlider.Effects );
		instance.GetComponent<AudioSource>().Play ();
		return;
	}
	
	public static void PlayDelayed (Unit u , eVO type , float delay )
	{
		if (!instance)
			Init ();
		instance.PlayDelayedI(u, type,delay);
	}
	
	void PlayDelayedI (Unit u , eVO type , float delay )
	{
		StartCoroutine( PlayDelayedC(u, type, delay) );
	}

	IEnumerator PlayDelayedC (Unit u , eVO type , float delay)
	{
		// Play runs only after the wait, so the volume, cooldown and free-source checks apply at
		// playback time, not when the line was scheduled.
		yield return new WaitForSeconds (delay);
		Play (u, type);
	}
	
	public static void Play (Unit u , eVO type )
	{
		if( MUI_data.GetFloat(eSlider.Effects) < 0.1f )
			return;
		if (!instance)
			Init ();
		
		bool canPlay = false;
		eParty party = u.party;
		if( party == eParty.player )
		{
			if( u.hero )
				canPlay = playHero[ (int)type ];
			else
				canPlay = playPlayer[ (int)type ];
		}
		else if( party == eParty.friend )
			canPlay = playFriend[ (int)type ];
		else if( party == eParty.enemy )
			canPlay = playEnemy[ (int)type ];
		// Units of any other party leave canPlay false and stay silent.
		if( !canPlay )
			return;
		
		int voiceProfile = u.voiceProfileNum;
		int packId = -1;
		// The first pack whose ID equals the unit's profile number is used; no match means no
		// sound.
		for( int i=0; i < instance.pack.Length; i++ )
			if( instance.pack[i].ID == voiceProfile )
			{
				packId = i;
				break;
			}
		
		if( packId < 0 )
			return;
		
		// Cooldowns are shared by all units: with attackDelaySec 5, an attack line at t=10 sets
		// attackTime to 15, so every attack request before t=15 is dropped. The deadline is set
		// before the free-source and clip checks, so a request that then finds nothing to play
		// still starts the cooldown.
		if (type == eVO.attack)
		{
			if( instance.attackTime > Time.time )
				return;
			instance.attackTime = Time.time + instance.attackDelaySec;
		}
		if (type == eVO.select || type == eVO.selectEnemy )
		{
			if( instance.selectTime > Time.time )
				return;
			instance.selectTime = Time.time + instance.selectDelaySec;
		}
		if (type == eVO.move)
		{
			if( instance.moveTime > Time.time )
				return;
			instance.moveTime = Time.time + instance.moveDelaySec;
		}
		if ( type == eVO.hit || type == eVO.hitWeak || type == eVO.hitBack )
		{
			if( instance.hitTime > Time.time )
				return;
			instance.hitTime = Time.time + instance.hitDelaySec;
		}

		
		AudioSource source = instance.GetFreeSource ();
		if (!source)
			return;
		
		AudioClip[] audio = null;
		switch (type)
		{
		case eVO.dead:
			audio = instance.pack[packId].dead;
			break;
		case eVO.hit:
			audio = instance.pack[packId].hit;
			break;
		// When the hitBack or hitWeak list is empty, the hit clips are used instead.
		case eVO.hitBack:
			audio = instance.pack[packId].hitBack;
			if( audio == null || audio.Length == 0 )
				audio = instance.pack[packId].hit;
			break;
		case eVO.hitWeak:
			audio = instance.pack[packId].hitWeak;
			if( audio == null || audio.Length == 0 )
				audio = instance.pack[packId].hit;
			break;
		case eVO.select:
			audio = instance.pack[packId].select;
			break;
		case eVO.selectEnemy:
			audio = instance.pack[packId].selectEnemy;
			break;
		case eVO.attack:
			audio = instance.pack[packId].attack;
			break;
		case eVO.move:
			audio = instance.pack[packId].move;
			break;
		}
		
		if( audio == null || audio.Length < 1)
			return;
		
		// The integer Random.Range excludes its upper bound, so the index falls in 0..Length-1;
		// the chosen source is then moved to the unit's position.
		source.clip = audio[Random.Range(0, audio.Length)];
		source.transform.position = u.transform.position;
		source.volume = MUI_data.GetFloat( eSlider.Effects );
		source.Play ();
	}
	
	void Main ()
	{
	}
}
