// Stand-in for the Unity engine (UnityEngine): Animation, Animator and AudioSource hold their state; nothing is
// animated or heard, but play time runs on the engine clock so isPlaying ends when a clip's length is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
	}

	[Serializable]
	public class AnimationState
	{
		float t0, tAt;
		internal bool playing;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get => playing; set { if (value != playing) { tAt = time; t0 = Time.time; playing = value; } } }
		public float length => clip != null ? clip.length : 0f;
		public float time { get => playing ? tAt + (Time.time - t0) * speed : tAt; set { tAt = value; t0 = Time.time; } }
		public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
		internal bool Running => playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || (speed >= 0 ? time < length : time > 0));
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationState this[string name] { get { foreach (var s in states) if (s.name == name) return s; return null; } }
		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
		public int GetClipCount() => states.Count;
		public AnimationClip GetClip(string name) => this[name]?.clip;
		public void AddClip(AnimationClip c, string name) { RemoveClip(name); states.Add(new AnimationState { name = name, clip = c, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode }); if (clip == null) clip = c; }
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
		public void RemoveClip(AnimationClip c) { states.RemoveAll(s => s.clip == c); }
		public bool isPlaying { get { foreach (var s in states) if (s.Running) return true; return false; } }
		internal override void EngineAttached() { foreach (var s in states) { s.enabled = false; s.time = 0; } if (playAutomatically && clip != null) Play(); }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.Running; }
		public bool Play() { if (clip == null) return false; foreach (var s in states) if (s.clip == clip) return Play(s.name); return Play(clip.name); }
		public bool Play(PlayMode mode) => Play();
		public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
		{
			var st = name == null ? null : this[name];
			if (st == null) { if (clip != null && clip.name == name) { AddClip(clip, name); st = this[name]; } else { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; } }
			foreach (var s in states) if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) s.enabled = false;
			st.enabled = false; st.time = st.speed < 0 ? st.length : 0; st.enabled = true; return true;
		}
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(name, mode);
		public void Blend(string name, float targetWeight = 1f, float fadeLength = 0.3f) { var s = this[name]; if (s != null) { s.weight = targetWeight; if (!s.playing) s.enabled = true; } }
		public AnimationState PlayQueued(string name, QueueMode q = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { Play(name, mode); return this[name]; }
		public AnimationState CrossFadeQueued(string name, float fade = 0.3f, QueueMode q = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) => PlayQueued(name, q, mode);
		public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (var s in states) s.time = 0; }
		public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }
		public void Sample() { }
	}

	public struct AnimatorStateInfo
	{
		internal int hash; internal float norm, len; internal bool lp;
		public bool IsName(string name) => Animator.StringToHash(name) == hash || Animator.StringToHash("Base Layer." + name) == hash;
		public int fullPathHash => hash;
		public int nameHash => hash;
		public int shortNameHash => hash;
		public float normalizedTime => norm;
		public float length => len;
		public bool loop => lp;
		public bool IsTag(string tag) => false;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> pars = new Dictionary<int, object>();
		readonly Dictionary<int, (int hash, float start)> layers = new Dictionary<int, (int, float)>();
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public static int StringToHash(string name) => (int)Crc32.Of(System.Text.Encoding.UTF8.GetBytes(name ?? ""));
		T Get<T>(int id) => pars.TryGetValue(id, out var v) && v is T t ? t : default;
		public void SetBool(string n, bool v) => pars[StringToHash(n)] = v;
		public void SetBool(int id, bool v) => pars[id] = v;
		public bool GetBool(string n) => Get<bool>(StringToHash(n));
		public bool GetBool(int id) => Get<bool>(id);
		public void SetFloat(string n, float v) => pars[StringToHash(n)] = v;
		public void SetFloat(int id, float v) => pars[id] = v;
		public void SetFloat(string n, float v, float dampTime, float dt) => SetFloat(n, v);
		public float GetFloat(string n) => Get<float>(StringToHash(n));
		public float GetFloat(int id) => Get<float>(id);
		public void SetInteger(string n, int v) => pars[StringToHash(n)] = v;
		public void SetInteger(int id, int v) => pars[id] = v;
		public int GetInteger(string n) => Get<int>(StringToHash(n));
		public int GetInteger(int id) => Get<int>(id);
		public void SetTrigger(string n) => pars[StringToHash(n)] = true;
		public void SetTrigger(int id) => pars[id] = true;
		public void ResetTrigger(string n) => pars[StringToHash(n)] = false;
		public void ResetTrigger(int id) => pars[id] = false;
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Play(StringToHash(stateName), layer, normalizedTime);
		public void Play(int stateHash, int layer = -1, float normalizedTime = 0f) => layers[Math.Max(0, layer)] = (stateHash, Time.time - normalizedTime / Math.Max(1e-6f, speed));
		public void CrossFade(string stateName, float transition, int layer = -1, float normalizedTime = 0f) => Play(stateName, layer, normalizedTime);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			if (!layers.TryGetValue(layer, out var s)) s = (0, 0f);
			return new AnimatorStateInfo { hash = s.hash, len = 1f, norm = (Time.time - s.start) * speed };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => default;
		public bool IsInTransition(int layer) => false;
		public int layerCount => 1;
		public void Rebind() { pars.Clear(); layers.Clear(); }
		public void Update(float dt) { }
	}
	public class RuntimeAnimatorController : Object { }

	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; } = 44100;
		public int channels { get; private set; } = 1;
		public float length => frequency > 0 ? (float)samples / frequency : 0f;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		float start = float.NaN, pausedAt;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public int priority { get; set; } = 128;
		static float Now => Time.unscaledTime;
		float Elapsed => float.IsNaN(start) ? pausedAt : (Now - start) * Math.Abs(pitch);
		public bool isPlaying => !float.IsNaN(start) && Now >= start && clip != null && (loop || Elapsed < clip.length);
		public float time { get { float e = Elapsed; return clip == null || clip.length <= 0 ? 0 : loop ? e % clip.length : Math.Min(e, clip.length); } set { if (float.IsNaN(start)) pausedAt = value; else start = Now - value / Math.Max(1e-6f, Math.Abs(pitch)); } }
		internal override void EngineAttached() { Stop(); if (playOnAwake && clip != null) Play(); }
		public void Play() { pausedAt = 0; start = Now; }
		public void Play(ulong delaySamples) { pausedAt = 0; start = Now + delaySamples / 44100f; }
		public void PlayDelayed(float delay) { pausedAt = 0; start = Now + delay; }
		public void PlayScheduled(double t) { pausedAt = 0; start = (float)t; }
		public void Stop() { start = float.NaN; pausedAt = 0; }
		public void Pause() { if (!float.IsNaN(start)) { pausedAt = Elapsed; start = float.NaN; } }
		public void UnPause() { if (float.IsNaN(start)) start = Now - pausedAt / Math.Max(1e-6f, Math.Abs(pitch)); }
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { }
	}

	static class Crc32
	{
		static uint[] table;
		internal static uint Update(uint crc, byte[] data, int from, int count)
		{
			if (table == null) { var t = new uint[256]; for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; } table = t; }
			for (int i = from; i < from + count; i++) crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}
		internal static uint Of(byte[] data) => ~Update(0xFFFFFFFFu, data, 0, data.Length);
	}
}
