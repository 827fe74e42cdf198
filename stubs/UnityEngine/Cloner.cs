// Part of the engine stand-in: what Object.Instantiate does. It copies a GameObject with its children and components;
// serialized field values are copied, and references into the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		internal static Object Clone(Object original, (Vector3, Quaternion)? placement)
		{
			if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				var map0 = new Dictionary<object, object>();
				// A copy that is neither a GameObject nor a component gets no Awake or OnEnable
				// here, unlike Unity, which sends both to a ScriptableObject made by Instantiate.
				CopyFields(original, copy, map0, true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			// a copy made while a description is built (a prefab that starts from another) wakes with that prefab's instance or scene, as in Unity
			bool partOfBuild = EngineLoop.Building;
			EngineLoop.buildDepth++;
			GameObject root;
			try
			{
				root = CloneTree(sourceGo, map);
				root.name = sourceGo.name + "(Clone)";
				foreach (var pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map, true);
				if (placement.HasValue) { root.transform.position = placement.Value.Item1; root.transform.rotation = placement.Value.Item2; }
				EngineLoop.RegisterTree(root);
			}
			finally { EngineLoop.buildDepth--; }
			if (!partOfBuild) EngineLoop.ActivateTree(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObjectRef = go;
				if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.children)
			{
				var cc = CloneTree(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType, 0);
		}

		internal static bool SerializableType(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return depth == 0 && SerializableType(t.GetElementType(), 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && SerializableType(t.GetGenericArguments()[0], 1);
			if (t.IsValueType) return !t.IsGenericType;
			return t.IsSerializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static bool IsEngineCore(Type t) { return t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform); }

		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != null && t != typeof(object) && !IsEngineCore(t) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, bool top)
		{
			foreach (var f in Fields(src.GetType()))
			{
				bool engineOwned = f.DeclaringType.Assembly == engineAssembly;
				if (!engineOwned && !IsSerialized(f)) continue;
				f.SetValue(dst, Convert(f.GetValue(src), map, engineOwned, 0));
			}
		}

		static object Convert(object value, Dictionary<object, object> map, bool shallowOk, int depth)
		{
			if (value == null || value is Delegate) return null;
			if (value is Object uo) return map.TryGetValue(uo, out var mapped) ? mapped : uo;
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType && (!type.IsSerializable || type.Assembly == engineAssembly)) return value;
			if (depth > 8) return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Convert(array.GetValue(i), map, shallowOk, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) list.Add(Convert(item, map, shallowOk, depth + 1));
				return list;
			}
			// a serializable class or struct (a struct's references into the tree point at the copies too)
			if (type.IsSerializable && !(value is Delegate) && (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null))
			{
				var copy = Activator.CreateInstance(type, true);
				foreach (var f in Fields(type))
					if (IsSerialized(f)) f.SetValue(copy, Convert(f.GetValue(value), map, shallowOk, depth + 1));
				return copy;
			}
			return value;
		}
	}
}
