// Stand-in for Unity's physics queries (Physics, Physics2D): plain answers from the world bounds of the enabled
// colliders of active objects in the scene, nearest first; no simulation.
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
