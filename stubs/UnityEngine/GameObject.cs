// Stand-in for Unity's GameObject: name, tag, layer, active state, components, search and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		bool active = true;

		/// <summary>
		/// Any string can be set as tag here, and FindGameObjectWithTag just compares strings,
		/// unlike Unity, which throws when a tag not defined in its tag manager is set or searched
		/// for.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted, unlike Unity, which logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			components.Add(new Transform { gameObjectRef = this });
			if (inScene) EngineLoop.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !active) return false;
				var parent = transform.parent;
				return parent == null ? inScene : parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			bool now = activeInHierarchy;
			if (was != now) EngineLoop.HierarchyActivationChanged(this, now);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null && !req.m_Type0.IsAbstract) AddComponent(req.m_Type0);
			var c = (Component)NewComponent(componentType);
			c.gameObjectRef = this;
			Descriptions.FillSerializedDefaults(c, 0);
			components.Add(c);
			if (!EngineLoop.Building && activeInHierarchy) EngineLoop.Activate(c);
			return c;
		}

		// as Unity, a component class whose constructors all take arguments is still created: the nearest base class
		// constructor without arguments runs, its own do not
		static object NewComponent(Type type)
		{
			const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
			if (type.GetConstructor(flags, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(type, true);
			var c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			for (var t = type.BaseType; t != null; t = t.BaseType)
			{
				var ctor = t.GetConstructor(flags, null, Type.EmptyTypes, null);
				if (ctor != null) { ctor.Invoke(c, null); break; }
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			return Subtree(false).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Subtree(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		internal IEnumerable<GameObject> Subtree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && inScene) yield break;
			yield return this;
			foreach (var child in transform.children.ToArray())
				foreach (var go in child.gameObject.Subtree(includeInactive))
					yield return go;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (var c in components.ToArray())
					received |= EngineLoop.Call(c, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (var go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					var path = name.TrimStart('/');
					var first = path.Split('/')[0];
					if (go.transform.parent == null && go.name == first)
					{
						var found = path == first ? go.transform : go.transform.Find(path.Substring(first.Length + 1));
						if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
					}
				}
				else if (go.name == name) return go;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return EngineLoop.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
		}
	}
}
