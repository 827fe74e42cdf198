// Stand-in for Unity's Renderer, SpriteRenderer, MeshRenderer and Mesh: renderers keep their enabled state, material,
// sprite, colour and bounds (local bounds carried through the transform); nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool isEnabled = true;
		Material shared;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		// As in Unity, reading material gives this renderer its own copy of the shared material the first time.
		public Material material
		{
			get
			{
				if (shared == null || !ReferenceEquals(shared.owner, this))
				{
					shared = shared == null ? new Material() : new Material(shared) { name = shared.name + " (Instance)" };
					shared.owner = this;
				}
				return shared;
			}
			set { shared = value; }
		}

		protected virtual Bounds DefaultLocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

		public Bounds bounds { get { return WorldBounds(transform, DefaultLocalBounds()); } }

		internal static Bounds WorldBounds(Transform t, Bounds b)
		{
			Vector3 min = b.min, max = b.max;
			var world = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
				world.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
			return world;
		}
	}

	public class SpriteRenderer : Renderer
	{
		Sprite currentSprite;
		Color currentColor = Color.white;

		public Sprite sprite { get { return currentSprite; } set { currentSprite = value; } }
		public Color color { get { return currentColor; } set { currentColor = value; } }

		protected override Bounds DefaultLocalBounds() { return currentSprite != null ? currentSprite.bounds : base.DefaultLocalBounds(); }
	}

	// A mesh renderer's bounds are those of the mesh that a component beside it builds (a tk2d sprite's).
	public class MeshRenderer : Renderer
	{
		protected override Bounds DefaultLocalBounds()
		{
			foreach (var c in gameObject.GetComponents<Component>()) if (c is IMeshSource source) return source.MeshBounds;
			return base.DefaultLocalBounds();
		}
	}

	// A component that builds the mesh its MeshRenderer shows.
	internal interface IMeshSource { Bounds MeshBounds { get; } }

	public sealed class Mesh : Object { }
}
