/*
 * Drives one unit's on-screen body: it plays its animation clips, moves it over the map, faces it
 * toward targets, plays its step and attack sounds, and stages its death. Callers issue commands
 * such as MoveTo, Attack, TurnTo, Stop and Die, and Update carries out movement and facing each
 * frame. Every animation and looped sound change goes through ChangeState, and `state` is the
 * shared value the other methods check. When the cacheMove option is off or the unit is not
 * visible, moves and attacks finish at once instead of being animated.
 */
using UnityEngine;
using System.Collections;
 [System.Serializable]
public class AnimatedCharacter : MonoBehaviour 
{
	/// <summary>
	/// Seconds from entering the attack state to the moment the hit or missile is delivered; Attack
	/// waits the rest of the attack clip after it.
	/// </summary>
	public float attackHitDelay = 0.2f;
	
	public float runSpeed = 3;
	public float runAnimSpeed = 1;
	public float attackAnimSpeed = 1;
	public Transform missilePos;
	public GameObject missilePrefab;
	public GameObject bones;
	public GameObject gunFire;
	/// <summary>
	/// A shadow is spawned in Start only when x is above zero.
	/// </summary>
	public Vector3 shadowScale = new Vector3(1.4f,1.4f,1.4f);
	private bool visible = true;
	public BodyState state = BodyState.idle;
	
	private float stateChangerCD;
	
	public string animIdle = "idle_03";
	public string animAttack = "attack_01";
	public string animAttack2 = "";
	public string animDeath = "death";
	public string animDeath2 = "";
	public string animRun = "run_fast";
	
	public GameObject wreck;
	
	public bool soundAtStartAtack;
	public eSoundFX fireSound = eSoundFX.attack_sword;
	public eSoundFX fireSoundInvisible = eSoundFX.none;
	
	public eSoundFX moveSound = eSoundFX.move_human_ground;
	private AudioSource sound;
	
	Vector3 targetPos;
	Vector3 movePos = Vector3.zero;
	float moveDist = 0.2f;
	GameObject shadow;
	[System.NonSerialized]
	public static GameObject shadowPrefab;
	[System.NonSerialized]
	public static GameObject bloodPrefab;
	
	float moveTime  = 0;
	Vector3 moveDirection;
	bool raytrace = false;
	float speedMul = 1;
    float delayTime = 0;
	/// <summary>
	/// Terrain sound type under the unit, added to moveSound to pick the step sound variant.
	/// </summary>
	public int soundOffset;
	public virtual void SetVisible(bool v)
	{
		visible = v;
	}
	public virtual void Awake()
	{
		
		if(animDeath2 == "") animDeath2 = animDeath;
		if(animAttack2 == "") animAttack2 = animAttack;
		if(gunFire) gunFire.SetActive(false);
	}
	
	public virtual void OnDisable()
	{
		if (sound) sound.Stop();
	}
	
	public virtual void MuteSteps()
	{
		// Any negative value turns off step sounds, since every step-sound path checks moveSound
		// >= 0.
		moveSound = (eSoundFX)(-5);
	}
	
	public virtual void Start () 
	{
		if (!bones) bones = gameObject;
		
		if (!bloodPrefab) bloodPrefab = Resources.Load("FX/FX_BloodHit",typeof(GameObject)) as GameObject;
		if (!shadowPrefab) shadowPrefab = Resources.Load("FX/FX_shadow_person",typeof(GameObject)) as GameObject;
		if ( shadowScale.x > 0)
		{
			// The shadow is laid flat (x rotation 90), scaled and parented so it follows the unit.
			shadow = (GameObject)Instantiate(shadowPrefab,transform.position+Vector3.up*0.2f,transform.rotation);
			GameObject sh = shadow;
			var eulerAngles = sh.transform.localEulerAngles;
			eulerAngles = new Vector3(90,eulerAngles.y,eulerAngles.z);
			sh.transform.localEulerAngles = eulerAngles;
			sh.transform.localScale = shadowScale;
			sh.transform.parent = transform;
		}
		
		
		
		Transform ta = transform;
		var eularAngles = ta.localEulerAngles;
		eularAngles = new Vector3(0, eularAngles.y, eularAngles.z);
		ta.localEulerAngles = eularAngles;
		// Run playback scales inversely with size, e.g. runAnimSpeed 1 at localScale.x 2 gives
		// speed 0.5.
		float speedMul = 1 / transform.localScale.x;
		
		
		
		bones.animation[animDeath].speed = 1;
		
		bones.animation[animRun].wrapMode = WrapMode.Loop;
		bones.animation[animIdle].wrapMode = WrapMode.Loop;
		bones.animation[animDeath].wrapMode = WrapMode.ClampForever;
		
		bones.animation[animRun].speed = runAnimSpeed * speedMul;
		bones.animation[animAttack].speed = attackAnimSpeed;
		bones.animation[animAttack2].speed = attackAnimSpeed;
		
		
		
		// State is forced to move first because ChangeState ignores a change to the current state;
		// this makes the idle crossfade actually run.
		stateChangerCD = 1;
		state = BodyState.move;
		ChangeState((int)BodyState.idle);
		// Snaps the unit's height to the map surface at its spot.
		var targetY = Map.GetH(transform.position);
		var pT = transform.position;
		pT.y = targetY;
		transform.position = pT;
	}
	
	 public virtual void Stop()
	{
		if (!IsAlive()) return;
		
		// Only a moving unit drops to idle; the height is resnapped in every case while alive.
		if (state == BodyState.move)
		ChangeState((int)BodyState.idle);
		var targetY = Map.GetH(transform.position);
		var pT = transform.position;
		pT.y = targetY;
		transform.position = pT;
	}
	 public virtual void MoveTo(Vector3 pos)
	{
		MoveTo(pos,1,0);
	}
	 public virtual void MoveTo(Vector3 pos, float iSpeedMul, float iDelayTime)
	{
		if (!IsAlive()) {return ;}
        delayTime = iDelayTime;
		speedMul = iSpeedMul;
		
		pos.y = Map.GetH(pos);
		
		
		var dMove = (pos - transform.position);
		var distMove = dMove.magnitude;
		// Moves shorter than 0.3 units are ignored.
		if (distMove < 0.3f) return;

		
		// Animated path: Update walks the unit over moveTime seconds, e.g. 6 units at runSpeed 3
		// and speedMul 1 take 2 s. Otherwise the unit is placed at the destination at once.
		if (MUI_data.Get(eCheck.cacheMove) && visible)
		{
			movePos = pos;
			moveDirection = dMove / distMove;
			moveTime = distMove / (runSpeed * speedMul);
			
			// With raytrace on, Update resnaps height every frame; it is on for sped-up moves, or
			// when both source and destination cells are stairs or wall.
			raytrace = speedMul > 1;
			
			eMapObject m = Map.Get(Map.World2Cube(pos));
			if (m == eMapObject.stairs || m == eMapObject.wall)
			{
				m = Map.Get(Map.World2Cube(transform.position));
				if(m == eMapObject.stairs || m == eMapObject.wall) raytrace = true;
			}
			ChangeState((int)BodyState.move);
			
		}
		else
		{
			transform.position = pos;
			moveTime = 0;
			ChangeState((int)BodyState.idle);
		}
	
	}
	 /// <summary>
	 /// An inactive object turns at once. Otherwise the coroutine first waits until any attack
	 /// ends, then turns a little each frame until forward is within about 8 degrees of dir (dot
	 /// 0.99).
	 /// </summary>
	 public virtual IEnumerator TurnToDirection(Vector3 dir)
	{
		if (!gameObject.activeSelf) 
		{
			transform.rotation = Quaternion.LookRotation(dir, Vector3.up );
			yield break;
		}
		
		
		while (state == BodyState.attack || state == BodyState.beforeAttack) yield return null;
		if (!transform) yield break;
		while (Vector3.Dot(dir,transform.forward) < 0.99f)
		{
			Quaternion targetRotation = Quaternion.LookRotation(dir, Vector3.up );
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime  * 5);
			yield return null;
			if (gameObject == null) yield break;
			
		}
	}
	 public virtual void Update()
	{
		if (state == BodyState.attack || state == BodyState.beforeAttack)
		{
			
			// The 0.1 x offset keeps dir from being zero when the unit stands on the target's
			// spot.
			Vector3 dir = transform.position-targetPos + new Vector3(0.1f,0,0);
			dir.y = 0;
			Quaternion targetRotation = Quaternion.LookRotation(-dir, Vector3.up );
			
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime  * 5);
		}
		
		else
		if (state == BodyState.move)
		{
			
			Vector3 dir =   -moveDirection;
			
			dir.y = 0;
			Quaternion targetRotation = Quaternion.LookRotation(-dir, Vector3.up );
		
			transform.rotation = Quaternion.Slerp(transform.rotation  , targetRotation, Time.deltaTime * 10);
			
			// During the start delay the unit stays in place with only its height kept on the
			// ground.
			delayTime -= Time.deltaTime;
			if (delayTime > 0)
			{
				var yPos = Map.GetH(transform.position);
				Vector3 pos = transform.position;
				pos.y = yPos;
				transform.position = pos;
                return;
			}
			moveTime -= Time.deltaTime;
			transform.position += moveDirection * runSpeed * Time.deltaTime * speedMul;
			
			if (raytrace)
			{
				var targetY = Map.GetH(transform.position);
				Vector3 pos = transform.position;
				pos.y = targetY;
				transform.position = pos;	
			}
			
			// On time-out the unit is set exactly on movePos to drop any overshoot from frame
			// steps.
			if (moveTime <= 0) 
			{
				transform.position = movePos;
				Stop();
				
			
			}
			
		}
	}
	 /// <summary>
	 /// A unit with a wreck prefab is replaced by it and destroyed. Otherwise it gets a blood
	 /// effect, loses its shadow, turns by a random yaw, plays its death clip and, once the clip
	 /// ends, stays active only if the corpseVisible option is set.
	 /// </summary>
	 public virtual IEnumerator Die()
	{
		if (wreck)
		{
			Instantiate(wreck,transform.position,transform.rotation);
			Destroy(gameObject);
			yield break;
			
		}
		if (state == BodyState.dead) yield break;
		Hit();
		if (shadow) Destroy(shadow);
		transform.Rotate(0,Random.Range(-90,90),0);
		
		{
			
			ChangeState((int)BodyState.dead);
			yield return new WaitForSeconds(bones.animation[animDeath].length);
			gameObject.SetActive(MUI_data.Get(eCheck.corpseVisible));
			
		}
	}
	 public virtual void OnEnable()
	{
		if (!bones) bones = gameObject;
		
		// Re-enabled dead units jump to the last 0.1 s of the death clip; idle units start the
		// idle loop at a random time.
		if (state == BodyState.dead)
		{
			bones.animation.Play(animDeath);
			bones.animation[animDeath].time = bones.animation[animDeath].length -0.1f;
		}
		else
		if (state == BodyState.idle)
		{
			bones.animation.Play(animIdle);
			bones.animation[animIdle].time = UnityEngine.Random.Range(0, bones.animation[animIdle].length -0.1f);
		}
	
		
	}
	
	 public virtual bool IsAlive()
	{
		return state != BodyState.dead;
	}
	
	 public virtual void  Hit()
	{
		Destroy(Instantiate (bloodPrefab,transform.position+new Vector3(0,1,0),transform.rotation),0.5f);
	}
	 public virtual void  PlayOneMoveSound( float delay)
	{
		if (moveSound >= 0)
		{
			var soundOffsetA = Map.GetSoundType(Map.World2Cube(transform.position));
			AudioSource soundA = SoundManager.PlayLooped(moveSound + soundOffsetA, gameObject);
			SoundManager.FadeOutDelayed(soundA,0.7f,delay);
		}
	}
	 
	/// <summary>
	/// Move to move is handled separately: the looped step sound restarts only when the terrain
	/// sound type under the unit has changed.
	/// </summary>
	public virtual void  ChangeState ( int newState )
	{
		if (newState == (int)BodyState.move && (int)state == newState && sound && moveSound >= 0)
		{
			
			var o = soundOffset;
			soundOffset = Map.GetSoundType(Map.World2Cube(transform.position));
			
			if (soundOffset != o)
			{
				sound.Stop();
				sound  = SoundManager.PlayLooped(moveSound+soundOffset, gameObject);
				
			}
			return;
		}
		// Dead is final: no later state change takes effect.
		if ((int)state == newState || state == BodyState.dead) return ;
		
		// Any step loop is faded over 0.7 s before the new state begins.
		if (sound) SoundManager.FadeOut(sound,0.7f);
			
		sound =  null;
		
		state = (BodyState)newState;
		if (newState == (int)BodyState.idle)
		{
			
			bones.animation.CrossFade(animIdle, 0.3f);
			
		}
		else
		if (newState == (int)BodyState.afterAttack)
		{
			bones.animation.Play(animIdle);
		}
		else
		if (newState == (int)BodyState.move)
		{
			bones.animation.CrossFade(animRun, 0.3f);
			
			if (moveSound >= 0 && visible)
			{
				soundOffset = Map.GetSoundType(Map.World2Cube(transform.position));
				sound  = SoundManager.PlayLooped(moveSound+soundOffset, gameObject);
				
			}	
		}else
		if (newState == (int)BodyState.attack)
		{
			// Each attack picks one of two clips at 50%; animAttack2 falls back to animAttack in
			// Awake.
			if (Random.Range(0,100) < 50)
				bones.animation.CrossFade(animAttack, 0.1f);
			else	
				bones.animation.CrossFade(animAttack2, 0.1f);
			
			
			
		}
		else
		if (newState == (int)BodyState.dead)
		{
			// A 40% chance sets animDeath to animDeath2, and the change persists for OnEnable.
			if (Random.Range(0,100) < 40)	animDeath = animDeath2;
			bones.animation.CrossFade (animDeath, 0.3f);
			
			
		}
		
	}
	 /// <summary>
	 /// With cacheMove off and the unit visible, the hit happens at once with no animation.
	 /// Otherwise the unit spends 0.5 s in beforeAttack, enters attack, waits attackHitDelay,
	 /// delivers through a missile or directly via t.Hit, then goes idle when the clip ends. Either
	 /// wait is abandoned if the state has changed meanwhile.
	 /// </summary>
	 public virtual IEnumerator Attack(Unit a, Unit t, float d)
	{
		if (state == BodyState.attack || state == BodyState.dead) yield break;
		targetPos = t.transform.position;
		bool directHit = !MUI_data.Get(eCheck.cacheMove) && visible;
		 
		if (directHit)
		{
			Vector3 dir = transform.position-targetPos + new Vector3(0.1f,0,0);
			dir.y = 0;
			transform.rotation = Quaternion.LookRotation(-dir, Vector3.up);
			
			PlayAttackSound();
			if (gunFire)
			{
				gunFire.SetActive(true);
				gunFire.SendMessage("Fire", SendMessageOptions.DontRequireReceiver);
			}
			if (missilePrefab)
			{
				GameObject mis = (GameObject)Instantiate(missilePrefab,missilePos.position,missilePos.rotation);
				
				if (mis)
				{
					Missile m = mis.GetComponent(typeof(Missile)) as Missile;
					m.SetData(a,t,d);
				}
			}
			else
			{
				t.Hit(d,a);
			}
			yield break;
		}
		
		ChangeState((int)BodyState.beforeAttack);
		yield return new WaitForSeconds(0.5f);
		
		ChangeState((int)BodyState.attack);
		
		if (soundAtStartAtack) PlayAttackSound();
		
		yield return new WaitForSeconds( attackHitDelay);
		
		if (state != BodyState.attack) yield break ;
		
		if (t && a) 
		{
			if (!soundAtStartAtack) PlayAttackSound();
			if (gunFire)
			{
				gunFire.SetActive(true);
				gunFire.SendMessage("Fire", SendMessageOptions.DontRequireReceiver);
			}
			if (missilePrefab)
			{
				GameObject mis = (GameObject)Instantiate(missilePrefab,missilePos.position,missilePos.rotation);
				
				if (mis)
				{
					Missile m = mis.GetComponent(typeof(Missile)) as Missile;
					m.SetData(a,t,d);
				}
			}
			else
			{
				t.Hit(d,a);
			}
		}
		
		// E.g. a 1.0 s clip with attackHitDelay 0.2 leaves 0.8 s before idle.
		var remainingTime = bones.animation[animAttack].length - attackHitDelay;
		yield return new WaitForSeconds(remainingTime);
		
		if (state != BodyState.attack) yield break ;
		ChangeState((int)BodyState.idle);

	}
	
	
	 public virtual void PlayAttackSound()
	{
		// The invisible-variant sound is used only when the object is inactive and such a sound is
		// set.
		if (!gameObject.activeSelf && fireSoundInvisible != eSoundFX.none) SoundManager.Play(fireSoundInvisible,gameObject);
		else  SoundManager.Play(fireSound,gameObject);
	}
	 public virtual void Show(bool b)
	{
		bones.renderer.enabled = b;
	}
	 public virtual float GetMissileTime(float dist)
	{
		// Flight time is distance over missile speed, e.g. 10 / 20 = 0.5 s; 0 with no missile.
		if (!missilePrefab) return 0;
		
		return dist/ (missilePrefab.GetComponent(typeof(Missile)) as Missile).speed;
	}
	 public virtual float GetAttackTime()
	{
		return attackHitDelay;
	}
	 public virtual void TurnTo(Vector3 pos)
	{
		if (state == BodyState.dead) return;
		ChangeState((int)BodyState.idle);
		Vector3 dir = transform.position-pos + new Vector3(0.1f,0,0);
		dir.y = 0;
		transform.rotation = Quaternion.LookRotation(-dir, Vector3.up);
	}
	public virtual void Main () {}
}
