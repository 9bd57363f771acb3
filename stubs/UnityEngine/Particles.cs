// Stand-in for the Unity engine (UnityEngine): particle systems, plain; nothing is drawn, but particles are emitted,
// age and move on the engine clock (advanced whenever the system is looked at), so counts and lifetimes are real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
			public float size { get; set; }
			public Color32 color { get; set; }
			public float rotation { get; set; }
			public float angularVelocity { get; set; }
			public uint randomSeed { get; set; }
		}

		readonly List<Particle> parts = new List<Particle>();
		bool playing, paused, started; float last = float.NaN, elapsed, emitAcc;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startRotation { get; set; }
		public float gravityModifier { get; set; }
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5f;
		public int maxParticles { get; set; } = 1000;
		public float playbackSpeed { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get { Advance(); return playing && !paused; } }

		// Plays on awake from the moment it was attached (the engine gives no per-frame hook to components).
		internal override void EngineAttached() { started = false; playing = paused = false; parts.Clear(); last = Time.time; }
		void Advance()
		{
			float now = Time.time;
			if (!started && gameObject != null && gameObject.activeInHierarchy) { started = true; if (playOnAwake) { playing = true; elapsed = 0; } }
			float dt = float.IsNaN(last) ? 0 : (now - last) * playbackSpeed; last = now;
			if (paused) return;
			for (; dt > 1e-6f; dt -= 0.05f) Step(Math.Min(dt, 0.05f));
		}
		void Step(float dt)
		{
			var g = Physics.gravity * gravityModifier;
			for (int i = parts.Count - 1; i >= 0; i--)
			{
				var p = parts[i]; p.lifetime -= dt;
				if (p.lifetime <= 0) { parts.RemoveAt(i); continue; }
				p.velocity += g * dt; p.position += p.velocity * dt; p.rotation += p.angularVelocity * dt; parts[i] = p;
			}
			if (!playing) return;
			float before = elapsed; elapsed += dt;
			if (enableEmission && gameObject != null && gameObject.activeInHierarchy)
			{
				float active = loop ? dt : Math.Max(0, Math.Min(elapsed, duration) - Math.Min(before, duration));
				emitAcc += emissionRate * active; int n = (int)emitAcc; emitAcc -= n; Emit(n);
			}
			if (!loop && elapsed >= duration && parts.Count == 0) playing = false;
		}
		public void Play() => Play(true);
		public void Play(bool withChildren)
		{
			Advance(); if (!playing || !paused) elapsed = 0; playing = true; paused = false; started = true;
			if (withChildren) foreach (var c in Children()) c.Play(false);
		}
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { Advance(); playing = false; paused = false; elapsed = 0; if (withChildren) foreach (var c in Children()) c.Stop(false); }
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) { parts.Clear(); if (withChildren) foreach (var c in Children()) c.Clear(false); }
		public bool IsAlive(bool withChildren)
		{
			Advance(); if (playing || parts.Count > 0) return true;
			if (withChildren) foreach (var c in Children()) if (c.IsAlive(false)) return true;
			return false;
		}
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			if (restart) { parts.Clear(); elapsed = 0; emitAcc = 0; }
			playing = true; paused = true; started = true; last = Time.time; Step(t);
			if (withChildren) foreach (var c in Children()) c.Simulate(t, false, restart);
		}
		IEnumerable<ParticleSystem> Children() { foreach (var c in GetComponentsInChildren<ParticleSystem>(true)) if (c != this) yield return c; }
		public void Emit(int count)
		{
			var t = transform;
			for (int i = 0; i < count && parts.Count < maxParticles; i++)
			{
				// Each particle starts at the transform's position and moves straight along its
				// forward axis. Unity spreads particles with the shape module, which is a cone by
				// default.
				var dir = t != null ? t.forward : Vector3.forward;
				Emit(t != null ? t.position : Vector3.zero, dir * startSpeed, startSize, startLifetime, startColor);
			}
		}
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			if (parts.Count >= maxParticles) return;
			parts.Add(new Particle { position = position, velocity = velocity, size = size, lifetime = lifetime, startLifetime = lifetime, color = color, rotation = startRotation, randomSeed = (uint)Random.Range(0, int.MaxValue) });
		}
		public int GetParticles(Particle[] particles)
		{
			Advance(); int n = Math.Min(particles.Length, parts.Count);
			for (int i = 0; i < n; i++) particles[i] = parts[i];
			return n;
		}
		public void SetParticles(Particle[] particles, int size)
		{
			parts.Clear(); for (int i = 0; i < Math.Min(size, particles.Length); i++) if (particles[i].lifetime > 0) parts.Add(particles[i]);
		}
	}

	public struct Particle
	{
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float energy { get; set; }
		public float startEnergy { get; set; }
		public float size { get; set; }
		public float rotation { get; set; }
		public float angularVelocity { get; set; }
		public Color color { get; set; }
	}

	public class ParticleEmitter : Component
	{
		readonly List<Particle> parts = new List<Particle>();
		float last = float.NaN, acc;
		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public Vector3 worldVelocity { get; set; }
		public Vector3 localVelocity { get; set; }
		public Particle[] particles { get { Advance(); return parts.ToArray(); } set { Advance(); parts.Clear(); foreach (var p in value) if (p.energy > 0) parts.Add(p); } }
		internal override void EngineAttached() { last = Time.time; }
		void Advance()
		{
			float now = Time.time, dt = float.IsNaN(last) ? 0 : now - last; last = now; if (dt <= 0) return;
			for (int i = parts.Count - 1; i >= 0; i--)
			{
				var p = parts[i]; p.energy -= dt;
				if (p.energy <= 0) { parts.RemoveAt(i); continue; }
				p.position += p.velocity * dt; p.rotation += p.angularVelocity * dt; parts[i] = p;
			}
			if (emit && enabled && gameObject != null && gameObject.activeInHierarchy) { acc += Random.Range(minEmission, maxEmission) * dt; int n = (int)acc; acc -= n; Add(n); }
		}
		void Add(int n)
		{
			var t = transform;
			for (int i = 0; i < n; i++)
			{
				float e = Random.Range(minEnergy, maxEnergy);
				parts.Add(new Particle { position = t != null ? t.position : Vector3.zero, velocity = worldVelocity + (t != null ? t.TransformDirection(localVelocity) : localVelocity), energy = e, startEnergy = e, size = Random.Range(minSize, maxSize), color = Color.white });
			}
		}
		public void Emit(int count) { Advance(); Add(count); }
	}

}
