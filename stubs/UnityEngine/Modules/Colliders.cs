// Stand-in for Unity's colliders and rigidbodies (3D and 2D): they keep their shape, trigger flag and body state, and
// give world bounds for the physics queries and for Physics2D's plain step, which moves the 2D bodies and sends the
// contact messages (a Collision2D for a solid contact).
namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }
	public enum CollisionDetectionMode2D { Discrete, Continuous }

	public class Collider : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return Renderer.WorldBounds(transform, new Bounds(center, size)); } }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal virtual Bounds LocalBounds() { return new Bounds(offset, Vector3.zero); }
		public Bounds bounds { get { return Renderer.WorldBounds(transform, LocalBounds()); } }
		/// <summary>
		/// A box here is tested against its world axis-aligned bounds, so a rotated box covers more
		/// points than in Unity, which tests the collider's true rotated shape.
		/// </summary>
		internal virtual bool OverlapPoint(Vector2 point) { return bounds.Contains(new Vector3(point.x, point.y, bounds.center.z)); }
		internal Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Bounds LocalBounds() { return new Bounds(offset, size); }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Bounds LocalBounds() { return new Bounds(offset, new Vector3(radius * 2f, radius * 2f, 0f)); }
		internal Vector2 worldCenter { get { return transform.TransformPoint(offset); } }
		internal float worldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		internal override bool OverlapPoint(Vector2 point) { return Vector2.Distance(worldCenter, point) <= worldRadius; }
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		internal override Bounds LocalBounds()
		{
			if (points == null || points.Length == 0) return base.LocalBounds();
			var b = new Bounds(points[0] + offset, Vector3.zero);
			foreach (var p in points) b.Encapsulate(p + offset);
			return b;
		}
		internal override bool OverlapPoint(Vector2 point)
		{
			if (points == null || points.Length < 3) return false;
			Vector2 local = transform.InverseTransformPoint(point);
			local -= offset;
			bool inside = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
				if ((points[i].y > local.y) != (points[j].y > local.y)
					&& local.x < (points[j].x - points[i].x) * (local.y - points[i].y) / (points[j].y - points[i].y) + points[i].x)
					inside = !inside;
			return inside;
		}
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Sets the transform at once, whereas Unity's MovePosition moves the body during the next
		/// physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
		public float mass = 1f;
		public float gravityScale = 1f;
		public CollisionDetectionMode2D collisionDetectionMode;
		internal Vector2 totalForce;

		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (isKinematic) return;
			if (mode == ForceMode2D.Impulse) velocity += force / mass; else totalForce += force;
		}
		/// <summary>
		/// The position is ignored and only the force is applied, so no torque arises, unlike
		/// Unity, which also turns the body about its centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode) { AddForce(force, mode); }
	}

	public struct ContactPoint2D
	{
		internal ContactPoint2D(Vector2 point) { this.point = point; }
		public Vector2 point { get; }
	}

	public class Collision2D
	{
		internal Collision2D(Collider2D collider, params ContactPoint2D[] contacts)
		{
			this.collider = collider; this.contacts = contacts ?? new ContactPoint2D[0];
		}
		public Collider2D collider { get; }
		public ContactPoint2D[] contacts { get; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}
}
