// Stand-in for Unity's physics (Physics, Physics2D): queries answered from the world bounds of the enabled colliders of
// active objects in the scene, nearest first; and Physics2D's plain step, run by the engine loop after each FixedUpdate:
// a dynamic body moves by its velocity, gravity (times its gravityScale) and the forces added to it, and a solid contact
// stops it along the contact (no friction, rotation or bounce); a kinematic body moves only as the code moves it. When two
// colliders start or stop touching (circles by their radii, others by their bounds), one of them on a body (two
// kinematic bodies do not meet, nor two solids without a dynamic one), both objects get OnTriggerEnter2D/Exit2D (either
// is a trigger) or OnCollisionEnter2D/Exit2D, once per contact.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 origin { get; }
		public Vector3 direction { get; }
	}

	public struct RaycastHit
	{
		internal RaycastHit(Collider collider, float distance) { this.collider = collider; this.distance = distance; }
		internal readonly float distance;
		public Collider collider { get; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct RaycastHit2D
	{
		internal RaycastHit2D(Collider2D collider, float distance) { this.collider = collider; this.distance = distance; }
		internal readonly float distance;
		public Collider2D collider { get; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float best = float.PositiveInfinity;
			foreach (var c in Colliders<Collider>().Where(c => c.enabled))
				if (RayBox(ray.origin, ray.direction, c.bounds, maxDistance, out float d) && d < best)
				{
					best = d;
					hitInfo = new RaycastHit(c, d);
				}
			return hitInfo.collider != null;
		}

		internal static IEnumerable<T> Colliders<T>() where T : Component
		{
			return EngineLoop.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());
		}

		// Slab test of a ray against an axis-aligned box; the distance is 0 when the ray starts inside.
		internal static bool RayBox(Vector3 origin, Vector3 dir, Bounds b, float maxDistance, out float distance)
		{
			float near = 0f, far = maxDistance;
			Vector3 min = b.min, max = b.max;
			for (int i = 0; i < 3; i++)
			{
				float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z, d = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
				float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) { distance = 0f; return false; } continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) { distance = 0f; return false; }
			}
			distance = near;
			return true;
		}
	}

	public static class Physics2D
	{
		static readonly Vector2 gravity = new Vector2(0f, -9.81f);
		const float Slop = 0.01f;
		static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();
		static readonly Dictionary<Collider2D, Rigidbody2D> bodyOf = new Dictionary<Collider2D, Rigidbody2D>();

		internal static void Reset() { contacts.Clear(); }

		internal static void Step(float dt)
		{
			var bodies = Physics.Colliders<Rigidbody2D>().ToList();
			if (bodies.Count == 0 && contacts.Count == 0) return;
			var colliders = Physics.Colliders<Collider2D>().Where(c => c.enabled).ToList();
			bodyOf.Clear();
			foreach (var c in colliders) bodyOf[c] = c.attachedRigidbody;
			foreach (var body in bodies)
			{
				if (body.isKinematic || body.destroyed) { body.totalForce = Vector2.zero; continue; }
				body.velocity += (gravity * body.gravityScale + body.totalForce / body.mass) * dt;
				body.totalForce = Vector2.zero;
				Move(body, colliders, body.velocity * dt);
			}
			var now = new Dictionary<(Collider2D, Collider2D), bool>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if ((bodyOf[colliders[i]] != null || bodyOf[colliders[j]] != null) && Meet(colliders[i], colliders[j], out bool trigger) && Penetration(colliders[i], colliders[j], out _) > -Slop)
						now[(colliders[i], colliders[j])] = trigger;
			var before = contacts;
			contacts = new Dictionary<(Collider2D, Collider2D), bool>();
			foreach (var pair in before)
				if (now.ContainsKey(pair.Key)) contacts[pair.Key] = pair.Value;
				else Send(pair.Key.Item1, pair.Key.Item2, pair.Value ? "OnTriggerExit2D" : "OnCollisionExit2D");
			foreach (var pair in now)
				if (!before.ContainsKey(pair.Key) && Meet(pair.Key.Item1, pair.Key.Item2, out _))
				{
					contacts[pair.Key] = pair.Value;
					Send(pair.Key.Item1, pair.Key.Item2, pair.Value ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
				}
		}

		static bool Alive(Collider2D c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		// Whether two colliders can meet: one on a body, not both on kinematic ones, and a solid pair needs a dynamic body.
		static bool Meet(Collider2D a, Collider2D b, out bool trigger)
		{
			trigger = a.isTrigger || b.isTrigger;
			if (!Alive(a) || !Alive(b)) return false;
			Rigidbody2D ra = bodyOf.TryGetValue(a, out var x) ? x : a.attachedRigidbody, rb = bodyOf.TryGetValue(b, out var y) ? y : b.attachedRigidbody;
			if (ra == rb) return false;
			if (!trigger) return ra != null && !ra.isKinematic || rb != null && !rb.isKinematic;
			return ra == null || rb == null || !ra.isKinematic || !rb.isKinematic;
		}

		static void Send(Collider2D a, Collider2D b, string message)
		{
			if (message.Contains("Trigger"))
			{
				if (Alive(a)) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
				if (Alive(b)) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
				return;
			}
			Bounds x = a.bounds, y = b.bounds;
			var point = new ContactPoint2D(new Vector2((Math.Max(x.min.x, y.min.x) + Math.Min(x.max.x, y.max.x)) / 2f, (Math.Max(x.min.y, y.min.y) + Math.Min(x.max.y, y.max.y)) / 2f));
			if (Alive(a)) a.gameObject.SendMessage(message, new Collision2D(b, point), SendMessageOptions.DontRequireReceiver);
			if (Alive(b)) b.gameObject.SendMessage(message, new Collision2D(a, point), SendMessageOptions.DontRequireReceiver);
		}

		// How deep a lies in b (negative: apart), and the direction that pushes a out of b.
		static float Penetration(Collider2D a, Collider2D b, out Vector2 normal)
		{
			if (a is CircleCollider2D ca && b is CircleCollider2D cb)
			{
				Vector2 d = ca.worldCenter - cb.worldCenter;
				float distance = d.magnitude;
				normal = distance > 1e-6f ? d / distance : new Vector2(0f, 1f);
				return ca.worldRadius + cb.worldRadius - distance;
			}
			if (a is CircleCollider2D || b is CircleCollider2D)
			{
				// a circle against a box: pushed away from the box's nearest point, so that it rolls off a corner
				var circle = a as CircleCollider2D ?? (CircleCollider2D)b;
				Bounds box = (a == circle ? b : a).bounds;
				Vector2 center = circle.worldCenter, near = new Vector2(Mathf.Clamp(center.x, box.min.x, box.max.x), Mathf.Clamp(center.y, box.min.y, box.max.y));
				float distance = Vector2.Distance(center, near);
				if (distance > 1e-6f)
				{
					normal = (center - near) / distance * (a == circle ? 1f : -1f);
					return circle.worldRadius - distance;
				}
			}
			Bounds x = a.bounds, y = b.bounds;
			float across = Math.Min(x.max.x, y.max.x) - Math.Max(x.min.x, y.min.x), up = Math.Min(x.max.y, y.max.y) - Math.Max(x.min.y, y.min.y);
			if (across < up) { normal = new Vector2(x.center.x < y.center.x ? -1f : 1f, 0f); return Math.Min(across, up); }
			normal = new Vector2(0f, x.center.y < y.center.y ? -1f : 1f);
			return Math.Min(across, up);
		}

		// Moves a dynamic body in steps no longer than half its smallest solid collider; a solid it comes into stops it.
		static void Move(Rigidbody2D body, List<Collider2D> colliders, Vector2 delta)
		{
			var own = colliders.Where(c => !c.isTrigger && bodyOf[c] == body).ToList();
			var others = own.Count == 0 ? own : colliders.Where(c => !c.isTrigger && bodyOf[c] != body).ToList();
			float size = own.Count == 0 ? float.PositiveInfinity : own.Min(c => Math.Min(c.bounds.size.x, c.bounds.size.y));
			int steps = (int)Math.Min(1000, Math.Max(1, Math.Ceiling(delta.magnitude / Math.Max(size / 2f, 0.5f))));
			for (int i = 0; i < steps; i++)
			{
				var inside = new HashSet<(Collider2D, Collider2D)>();
				foreach (var c in own) foreach (var o in others) if (Penetration(c, o, out _) > Slop) inside.Add((c, o));
				body.transform.position += (Vector3)(delta / steps);
				foreach (var c in own)
					foreach (var o in others)
					{
						if (inside.Contains((c, o)) || !Meet(c, o, out _)) continue;
						float depth = Penetration(c, o, out Vector2 normal);
						if (depth <= Slop) continue;
						body.transform.position += (Vector3)(normal * depth);
						float into = Vector2.Dot(body.velocity, normal);
						if (into < 0f) body.velocity -= normal * into;
						into = Vector2.Dot(delta, normal);
						if (into < 0f) delta -= normal * into;
					}
			}
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction).FirstOrDefault(); }

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			var hits = new List<RaycastHit2D>();
			var dir = direction.normalized;
			foreach (var c in Physics.Colliders<Collider2D>().Where(c => c.enabled))
			{
				if (c.OverlapPoint(origin)) { hits.Add(new RaycastHit2D(c, 0f)); continue; }
				if (dir == Vector2.zero) continue;
				var b = c.bounds;
				b.center = new Vector3(b.center.x, b.center.y, 0f);
				if (Physics.RayBox(new Vector3(origin.x, origin.y, 0f), new Vector3(dir.x, dir.y, 0f), b, float.PositiveInfinity, out float d))
					hits.Add(new RaycastHit2D(c, d));
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}
}
