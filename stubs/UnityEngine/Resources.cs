// Stand-in for Unity's Resources: loads what src/Resources/ ships (prefab descriptions, text files) and gives a blank
// placeholder of the asked type for art that the project does not ship.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html" };

		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			path = path.Replace('\\', '/').Trim('/');
			var key = path + "|" + (type == null ? "" : type.FullName);
			if (cache.TryGetValue(key, out var hit) && hit) return hit;
			var result = LoadUncached(path, type);
			if (result != null) cache[key] = result;
			return result;
		}

		static Object LoadUncached(string path, Type type)
		{
			string file = FindFile(path);
			if (type == typeof(TextAsset))
				return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			var description = file != null && file.EndsWith(".json") ? Descriptions.ReadObject(file) : null;
			if (type == null || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
			{
				if (description != null && Descriptions.IsPrefab(description))
				{
					var prefab = Descriptions.BuildPrefab(description, Path.GetFileName(path));
					if (type == null || type == typeof(GameObject) || type == typeof(Object)) return prefab;
					return prefab.GetComponent(type);
				}
				if (type != null && type != typeof(Object)) return null;
			}
			if (type == null || type == typeof(Object))
			{
				var assetType = description != null ? Descriptions.AssetType(description) : null;
				if (assetType != null) type = assetType;
				else if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				else return null;
			}
			// Unity's Resources.Load gives null when nothing is at the path, but here a missing
			// file still gives a blank object of a concrete asked type that has a parameterless
			// constructor.
			return Placeholder(type, Path.GetFileName(path));
		}

		internal static Object Placeholder(Type type, string name)
		{
			if (type.IsAbstract || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		internal static string FindFile(string path)
		{
			var baseName = Path.Combine(Root, path);
			foreach (var ext in textExtensions) if (File.Exists(baseName + ext)) return baseName + ext;
			return File.Exists(baseName) ? baseName : null;
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			// Unity's LoadAsync finishes over later frames, but this stub loads at once and
			// completes the request before returning it.
			var request = new ResourceRequest { loaded = Load(path, type) };
			request.Complete();
			return request;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is unloaded here, unlike Unity, and cached objects stay in the cache.
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}
}
