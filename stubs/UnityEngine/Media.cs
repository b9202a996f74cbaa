// Stand-in for the Unity engine (UnityEngine): audio, animation and particle components keeping their play state on the frame clock (no sound, no skinning, no particles drawn).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public class AudioClip : Object { public float length; }

public class AudioSource : Behaviour {
	public AudioClip clip;
	public float volume = 1, pitch = 1;
	public bool loop;
	bool playing, timeSet; float start, off;
	float Elapsed => off + (Time.unscaledTime - start) * pitch;
	public bool isPlaying => playing && clip && (loop || Elapsed < clip.length);
	public float time {
		get => !playing ? off : loop && clip && clip.length > 0 ? Elapsed % clip.length : Elapsed;
		set { off = value; start = Time.unscaledTime; timeSet = true; }
	}
	public void Play() { if (!timeSet) off = 0; timeSet = false; playing = true; start = Time.unscaledTime; }
	public void Stop() { playing = false; off = 0; }
}

public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

public class AnimationClip : Object {
	public float length = 1;
	public WrapMode wrapMode;
}

// The state's time runs on Time.time at its speed from the moment it was played or its time was set.
public class AnimationState {
	internal Animation owner;
	public AnimationClip clip;
	public string name;
	public WrapMode wrapMode;
	public float weight;
	bool on; float t0, start, sp = 1;
	public bool enabled { get => on; set { t0 = time; start = Time.time; on = value; } }
	public float speed { get => sp; set { t0 = time; start = Time.time; sp = value; } }
	public float time { get => on ? t0 + (Time.time - start) * sp : t0; set { t0 = value; start = Time.time; } }
	public float length => clip.length;
	WrapMode Mode => wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode;
	internal bool Playing => on && (Mode == WrapMode.Loop || Mode == WrapMode.PingPong || Mode == WrapMode.ClampForever || time < length);
}

public class Animation : Behaviour {
	public AnimationClip clip;
	public AnimationClip[] clips = new AnimationClip[0];
	public WrapMode wrapMode;
	Dictionary<string, AnimationState> st;
	Dictionary<string, AnimationState> States {
		get {
			if (st == null) { st = new Dictionary<string, AnimationState>(); foreach (var c in clips.Append(clip)) if (c && !st.ContainsKey(c.name)) AddClip(c, c.name); }
			return st;
		}
	}
	public void AddClip(AnimationClip c, string n) => States[n] = new AnimationState { owner = this, clip = c, name = n, wrapMode = c.wrapMode };
	public AnimationState this[string n] => States.TryGetValue(n ?? "", out var s) ? s : null;
	public bool IsPlaying(string n) => this[n]?.Playing == true;
	/// <summary>
	/// The mode argument is ignored: every other state is stopped, not only those on the same layer
	/// as Unity does for StopSameLayer.
	/// </summary>
	public bool Play(string n, PlayMode mode = PlayMode.StopSameLayer) {
		var s = this[n]; if (s == null) return false;
		foreach (var o in States.Values) if (o != s) { o.enabled = false; o.weight = 0; }
		if (!s.Playing) { s.time = 0; s.enabled = true; }
		s.weight = 1; return true;
	}
	/// <summary>
	/// Switches at once with no blending, unlike Unity, which fades weights over fadeLength.
	/// </summary>
	public void CrossFade(string n, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(n, mode);
}

public class ParticleSystem : Component {
	public float duration = 5;
	public bool loop = true;
	bool playing; float start;
	public bool isPlaying => playing && (loop || Time.time - start < duration);
	public void Play() { playing = true; start = Time.time; }
	public void Clear() { }
	/// <summary>
	/// Does nothing here, whereas Unity advances the system by t seconds.
	/// </summary>
	public void Simulate(float t) { }
}
}
