// Stand-in for the Unity engine (UnityEngine): Animation, Animator and AudioSource hold their state; nothing is
// animated or heard, but play time runs on the engine clock so isPlaying ends when a clip's length is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's Animation, Animator and AudioSource by keeping state only: no clip is
	/// sampled and no sound is made, but an enabled AnimationState's time advances with Time.time,
	/// so isPlaying turns false once a non-looping clip's length has passed.
	/// </summary>
	public enum WrapMode { Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	[Serializable]
	public class AnimationState
	{
		float t0, tAt;
		internal bool playing;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get => playing; set { if (value != playing) { tAt = time; t0 = Time.time; playing = value; } } }
		public float length => clip != null ? clip.length : 0f;
		public float time { get => playing ? tAt + (Time.time - t0) * speed : tAt; set { tAt = value; t0 = Time.time; } }
		internal bool Running => playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || (speed >= 0 ? time < length : time > 0));
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationState this[string name] { get { foreach (var s in states) if (s.name == name) return s; return null; } }
		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
		public void AddClip(AnimationClip c, string name) { RemoveClip(name); states.Add(new AnimationState { name = name, clip = c, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode }); if (clip == null) clip = c; }
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
		public bool isPlaying { get { foreach (var s in states) if (s.Running) return true; return false; } }
		internal override void EngineAttached() { foreach (var s in states) { s.enabled = false; s.time = 0; } if (playAutomatically && clip != null) Play(); }
		public bool Play() { if (clip == null) return false; foreach (var s in states) if (s.clip == clip) return Play(s.name); return Play(clip.name); }
		public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
		{
			var st = name == null ? null : this[name];
			if (st == null) { if (clip != null && clip.name == name) { AddClip(clip, name); st = this[name]; } else { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; } }
			foreach (var s in states) if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) s.enabled = false;
			st.enabled = false; st.time = st.speed < 0 ? st.length : 0; st.enabled = true; return true;
		}
		/// <summary>
		/// The state plays at once and fadeLength is ignored in this stub, unlike Unity, which
		/// blends it in over that time.
		/// </summary>
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(name, mode);
		public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0; } }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> pars = new Dictionary<int, object>();
		readonly Dictionary<int, (int hash, float start)> layers = new Dictionary<int, (int, float)>();
		public float speed { get; set; } = 1f;
		public static int StringToHash(string name) => (int)Crc32.Of(System.Text.Encoding.UTF8.GetBytes(name ?? ""));
		public void SetBool(int id, bool v) => pars[id] = v;
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Play(StringToHash(stateName), layer, normalizedTime);
		public void Play(int stateHash, int layer = -1, float normalizedTime = 0f) => layers[Math.Max(0, layer)] = (stateHash, Time.time - normalizedTime / Math.Max(1e-6f, speed));
		/// <summary>
		/// Update does nothing in this stub, unlike Unity, where it steps the Animator's state
		/// machine by the given time.
		/// </summary>
		public void Update(float dt) { }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		float start = float.NaN, pausedAt;
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		static float Now => Time.unscaledTime;
		internal override void EngineAttached() { Stop(); if (playOnAwake && clip != null) Play(); }
		public void Play() { pausedAt = 0; start = Now; }
		public void Stop() { start = float.NaN; pausedAt = 0; }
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
