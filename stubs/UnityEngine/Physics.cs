// Stand-in for the Unity engine (UnityEngine): plain but runnable physics; colliders as world boxes and spheres,
// raycasts and overlaps over them, Rigidbody velocity and CharacterController.Move moving the transform, and
// trigger/collision messages for overlapping colliders each fixed step (Physics.Simulate, called by Engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1 }
	public enum QueryTriggerInteraction { UseGlobal = 0, Collide = 2 }
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezeAll = 126
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider => m_Collider;
	}

	public struct ContactPoint
	{
		internal Collider m_This, m_Other;
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		internal Collider m_Collider; internal ContactPoint[] m_Contacts; internal Vector3 m_Rel;
		public GameObject gameObject => m_Collider != null ? m_Collider.gameObject : null;
		public Transform transform => m_Collider != null ? m_Collider.transform : null;
		public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
		public ContactPoint[] contacts => m_Contacts;
	}

	public class ControllerColliderHit
	{
		internal CharacterController m_Controller; internal Collider m_Collider;
		public GameObject gameObject => m_Collider != null ? m_Collider.gameObject : null;
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
		internal bool Live => this != null && m_Enabled && gameObject != null && gameObject.activeInHierarchy;
		internal virtual bool IsSphere => false;
		// World shape: a sphere (center, radius) or an axis-aligned box (bounds).
		internal virtual void Sphere(out Vector3 c, out float r) { var b = bounds; c = b.center; r = b.extents.magnitude; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		protected Bounds BoxBounds(Vector3 center, Vector3 size)
		{
			var t = transform; var e = size * 0.5f; var b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++) b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return b;
		}
		public Vector3 ClosestPoint(Vector3 p)
		{
			if (!IsSphere) return bounds.ClosestPoint(p);
			Sphere(out var c, out var r); var d = p - c; return d.magnitude <= r ? p : c + d.normalized * r;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		/// <summary>
		/// Every overlap, raycast and contact test here uses this world axis-aligned box as the
		/// shape. A rotated BoxCollider therefore collides as the larger box around it, while Unity
		/// tests the rotated box itself.
		/// </summary>
		public override Bounds bounds => BoxBounds(center, size);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override bool IsSphere => true;
		internal override void Sphere(out Vector3 c, out float r)
		{
			var s = transform.lossyScale; c = transform.TransformPoint(center);
			r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		}
		public override Bounds bounds { get { Sphere(out var c, out var r); return new Bounds(c, Vector3.one * (2 * r)); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		/// <summary>
		/// A capsule is treated as the box around it in all tests. Hits near its rounded ends can
		/// register where Unity's real capsule would miss.
		/// </summary>
		public override Bounds bounds { get { var s = Vector3.one * (2 * radius); s[direction] = Math.Max(height, 2 * radius); return BoxBounds(center, s); } }
	}

	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		public override Bounds bounds => BoxBounds(center, new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius));
		public CollisionFlags Move(Vector3 motion)
		{
			// Move jumps straight to the target and then pushes out of each overlapping collider
			// once. Unity sweeps the capsule along the motion and applies slopeLimit and
			// stepOffset, so a long move here can pass through thin colliders.
			var t = transform; var start = t.position; t.position = start + motion;
			var flags = CollisionFlags.None; var hits = new List<ControllerColliderHit>();
			foreach (var c in Physics.Live())
			{
				if (c == this || c.isTrigger || c.transform.IsChildOf(t) || Physics.Ignored(this, c)) continue;
				if (!Physics.Penetration(this, c, out var n, out var depth)) continue;
				t.position += n * depth;
				flags |= n.y > 0.5f ? CollisionFlags.Below : n.y < -0.5f ? CollisionFlags.Above : CollisionFlags.Sides;
				hits.Add(new ControllerColliderHit { m_Controller = this, m_Collider = c, normal = n, point = c.ClosestPoint(t.position), moveDirection = motion.normalized, moveLength = motion.magnitude });
			}
			collisionFlags = flags; isGrounded = (flags & CollisionFlags.Below) != 0;
			float dt = Time.deltaTime; velocity = dt > 0 ? (t.position - start) / dt : Vector3.zero;
			foreach (var h in hits) if (this != null && gameObject != null) gameObject.SendMessage("OnControllerColliderHit", h, SendMessageOptions.DontRequireReceiver);
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;
		bool sleeping;
		static Vector3 Delta(Vector3 f, float m, ForceMode mode)
		{
			float dt = Time.fixedDeltaTime;
			switch (mode) { case ForceMode.Force: return f * (dt / m); case ForceMode.Acceleration: return f * dt; case ForceMode.Impulse: return f / m; default: return f; }
		}
		/// <summary>
		/// The change is added to velocity at once. Unity gathers forces and applies them in the
		/// next physics step, so reading velocity right after AddForce there still shows the old
		/// value.
		/// </summary>
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) { if (!isKinematic) { velocity += Delta(f, mass, mode); sleeping = false; } }

		internal void Step(float dt)
		{
			if (isKinematic || sleeping) return;
			var v = velocity; if (useGravity) v += Physics.gravity * dt;
			v *= Mathf.Clamp01(1f - drag * dt);
			var c = constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			velocity = v; transform.position += v * dt;
			var w = angularVelocity * Mathf.Clamp01(1f - angularDrag * dt);
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
			angularVelocity = Vector3.ClampMagnitude(w, maxAngularVelocity);
			if (angularVelocity.sqrMagnitude > 0) transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public static bool queriesHitTriggers = true;
		static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();
		static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();
		static readonly Dictionary<(Collider, Collider), Vector3> relVel = new Dictionary<(Collider, Collider), Vector3>();

		static (int, int) Key(Collider a, Collider b) => a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { if (a == null || b == null) return; if (ignore) ignoredPairs.Add(Key(a, b)); else ignoredPairs.Remove(Key(a, b)); }
		public static bool GetIgnoreCollision(Collider a, Collider b) => a != null && b != null && ignoredPairs.Contains(Key(a, b));
		internal static bool Ignored(Collider a, Collider b) => GetIgnoreCollision(a, b);
		internal static void ResetState() { ignoredPairs.Clear(); contacts.Clear(); relVel.Clear(); gravity = new Vector3(0, -9.81f, 0); queriesHitTriggers = true; LayerMask.ResetNames(); Random.InitState(0); }

		internal static List<Collider> Live()
		{
			var l = new List<Collider>(); foreach (var c in Object.FindObjectsOfType<Collider>()) if (c.Live) l.Add(c); return l;
		}

		// Penetration of a into b: pushing a along n by depth separates them.
		internal static bool Penetration(Collider a, Collider b, out Vector3 n, out float depth)
		{
			n = Vector3.zero; depth = 0;
			if (a.IsSphere && b.IsSphere)
			{
				a.Sphere(out var ca, out var ra); b.Sphere(out var cb, out var rb); var d = ca - cb; float m = d.magnitude;
				if (m >= ra + rb) return false; n = m > 1e-6f ? d / m : Vector3.up; depth = ra + rb - m; return true;
			}
			if (a.IsSphere || b.IsSphere)
			{
				var s = a.IsSphere ? a : b; var bx = (a.IsSphere ? b : a).bounds; s.Sphere(out var c, out var r);
				var p = bx.ClosestPoint(c); var d = c - p; float m = d.magnitude; if (m >= r) return false;
				if (m > 1e-6f) { n = d / m; depth = r - m; }
				else { BoxMtv(new Bounds(c, Vector3.one * (2 * r)), bx, out n, out depth); }
				if (!a.IsSphere) n = -n;
				return true;
			}
			var ba = a.bounds; var bb = b.bounds;
			if (!ba.Intersects(bb)) return false;
			BoxMtv(ba, bb, out n, out depth); return depth > 0;
		}
		static void BoxMtv(Bounds a, Bounds b, out Vector3 n, out float depth)
		{
			depth = float.MaxValue; n = Vector3.up;
			for (int i = 0; i < 3; i++)
			{
				float pos = b.max[i] - a.min[i], neg = a.max[i] - b.min[i];
				if (pos < depth) { depth = pos; n = Vector3.zero; n[i] = 1; }
				if (neg < depth) { depth = neg; n = Vector3.zero; n[i] = -1; }
			}
		}

		internal static bool RayTest(Collider c, Ray ray, float max, float inflate, out RaycastHit hit)
		{
			hit = default;
			if (c.IsSphere)
			{
				c.Sphere(out var sc, out var r); r += inflate; var o = ray.origin - sc; float b = Vector3.Dot(o, ray.direction), q = o.sqrMagnitude - r * r;
				if (q <= 0 || b > 0) return false; float disc = b * b - q; if (disc < 0) return false;
				float t = -b - (float)Math.Sqrt(disc); if (t > max) return false;
				var p = ray.GetPoint(t); hit = new RaycastHit { m_Collider = c, distance = t, point = p, normal = (p - sc).normalized };
				return true;
			}
			var bx = c.bounds; if (inflate > 0) bx.Expand(inflate * 2);
			// As the engine does: a collider that holds the ray's origin is not hit.
			if (bx.Contains(ray.origin) || !bx.IntersectRay(ray, out float dist) || dist > max) return false;
			var hp = ray.GetPoint(dist); var nn = -ray.direction; var rel = hp - bx.center; float best = float.MaxValue;
			for (int i = 0; i < 3; i++) { float e = bx.extents[i] - Math.Abs(rel[i]); if (e < best) { best = e; nn = Vector3.zero; nn[i] = Math.Sign(rel[i]); } }
			hit = new RaycastHit { m_Collider = c, distance = dist, point = hp, normal = nn };
			return true;
		}
		static bool Passes(Collider c, int mask, QueryTriggerInteraction q) =>
			(mask & (1 << c.gameObject.layer)) != 0 && (!c.isTrigger || (q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers)));

		static List<RaycastHit> Cast(Ray ray, float radius, float max, int mask, QueryTriggerInteraction q)
		{
			var l = new List<RaycastHit>();
			foreach (var c in Live()) if (Passes(c, mask, q) && RayTest(c, ray, max, radius, out var h)) l.Add(h);
			l.Sort((a, b) => a.distance.CompareTo(b.distance)); return l;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, q);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var l = ray.direction == Vector3.zero ? new List<RaycastHit>() : Cast(ray, 0, maxDistance, layerMask, q);
			hitInfo = l.Count > 0 ? l[0] : default; return l.Count > 0;
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> ray.direction == Vector3.zero ? new RaycastHit[0] : Cast(ray, 0, maxDistance, layerMask, q).ToArray();
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var l = new List<Collider>();
			foreach (var c in Live())
			{
				if (!Passes(c, layerMask, q)) continue;
				if (c.IsSphere) { c.Sphere(out var sc, out var r); if ((sc - position).sqrMagnitude <= (r + radius) * (r + radius)) l.Add(c); }
				else if (c.bounds.SqrDistance(position) <= radius * radius) l.Add(c);
			}
			return l.ToArray();
		}

		static Vector3 Vel(Collider c) { var r = c.attachedRigidbody; return r != null ? r.velocity : Vector3.zero; }
		static bool IsDynamic(Collider c) { var r = c.attachedRigidbody; return r != null && !r.isKinematic; }

		internal static void Simulate(float dt)
		{
			foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) if (rb != null && rb.gameObject.activeInHierarchy) rb.Step(dt);
			var live = Live(); int k = live.Count; var now = new Dictionary<(Collider, Collider), bool>();
			var rbs = new Rigidbody[k]; var body = new bool[k]; var box = new Bounds[k];
			for (int i = 0; i < k; i++) { rbs[i] = live[i].attachedRigidbody; body[i] = rbs[i] != null ? rbs[i].detectCollisions : live[i] is CharacterController; box[i] = live[i].bounds; box[i].Expand(0.01f); }
			for (int i = 0; i < k; i++)
				for (int j = i + 1; j < k; j++)
				{
					if (!body[i] && !body[j] || !box[i].Intersects(box[j]) || rbs[i] != null && rbs[i] == rbs[j]) continue;
					Collider a = live[i], b = live[j];
					if (Ignored(a, b) || !Penetration(a, b, out var n, out var depth)) continue;
					bool trig = a.isTrigger || b.isTrigger;
					if (!trig && !IsDynamic(a) && !IsDynamic(b)) continue;
					if (a.GetInstanceID() > b.GetInstanceID()) { (a, b) = (b, a); n = -n; }
					now[(a, b)] = trig;
					if (!trig) { relVel[(a, b)] = Vel(a) - Vel(b); Separate(a, b, n, depth); }
				}
			var prev = contacts; contacts = now;
			foreach (var kv in now) Send(kv.Key.Item1, kv.Key.Item2, kv.Value, prev.TryGetValue(kv.Key, out var was) && was == kv.Value ? "Stay" : "Enter");
			// As the engine does: no Exit when a collider was disabled, deactivated or destroyed.
			foreach (var kv in prev) if (!now.ContainsKey(kv.Key) && kv.Key.Item1.Live && kv.Key.Item2.Live) Send(kv.Key.Item1, kv.Key.Item2, kv.Value, "Exit");
		}
		/// <summary>
		/// A contact is resolved only by moving bodies apart and cutting velocity along the normal
		/// (Push). There is no bounce or friction, and two dynamic bodies split the depth equally
		/// whatever their masses, whereas Unity's solver uses physic materials and masses.
		/// </summary>
		static void Separate(Collider a, Collider b, Vector3 n, float depth)
		{
			bool da = IsDynamic(a), db = IsDynamic(b); float share = da && db ? 0.5f : 1f;
			if (da) Push(a.attachedRigidbody, n, depth * share);
			if (db) Push(b.attachedRigidbody, -n, depth * share);
		}
		static void Push(Rigidbody r, Vector3 n, float d)
		{
			var c = r.constraints; if ((c & RigidbodyConstraints.FreezePositionX) != 0) n.x = 0; if ((c & RigidbodyConstraints.FreezePositionY) != 0) n.y = 0; if ((c & RigidbodyConstraints.FreezePositionZ) != 0) n.z = 0;
			r.transform.position += n * d; float vn = Vector3.Dot(r.velocity, n); if (vn < 0) r.velocity -= n * vn;
		}
		static void Send(Collider a, Collider b, bool trig, string phase)
		{
			if (trig) { Deliver(a, "OnTrigger" + phase, b); Deliver(b, "OnTrigger" + phase, a); return; }
			relVel.TryGetValue((a, b), out var rv); relVel.Remove((a, b));
			Deliver(a, "OnCollision" + phase, MakeCollision(a, b, rv));
			Deliver(b, "OnCollision" + phase, MakeCollision(b, a, -rv));
		}
		static Collision MakeCollision(Collider self, Collider other, Vector3 rel)
		{
			var p = other.ClosestPoint(self.bounds.center);
			var n = (self.bounds.center - p).normalized;
			return new Collision { m_Collider = other, m_Rel = rel, m_Contacts = new[] { new ContactPoint { m_This = self, m_Other = other, point = p, normal = n } } };
		}
		static void Deliver(Collider self, string msg, object arg)
		{
			if (self == null || self.gameObject == null) return;
			var go = self.gameObject; go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
			var r = self.attachedRigidbody;
			if (r != null && r.gameObject != go && r.gameObject != null) r.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
