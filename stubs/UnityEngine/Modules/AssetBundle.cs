// Stand-in for Unity's AssetBundle and Caching: a bundle (loaded from a file, or a blank one named by its URL) holds no
// data of its own; its assets come plainly from Resources, first under the bundle's file name without extension
// ("<bundle>/<asset>"), then by the asset's name alone. Caching holds nothing: no bundle version is ever cached.
using System;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		AssetBundle() { }

		public static AssetBundle LoadFromFile(string path)
		{
			return File.Exists(path) ? new AssetBundle { name = Path.GetFileNameWithoutExtension(path) } : null;
		}

		public Object LoadAsset(string name, Type type)
		{
			if (string.IsNullOrEmpty(name)) return null;
			var bundle = Path.GetFileNameWithoutExtension(this.name ?? "");
			return (bundle.Length > 0 ? Resources.Load(bundle + "/" + name, type) : null) ?? Resources.Load(name, type);
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			var request = new AssetBundleRequest { loaded = LoadAsset(name, type) };
			request.Complete();
			return request;
		}

		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object loaded;
		public Object asset { get { return loaded; } }
	}

	public static class Caching
	{
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool CleanCache() { return true; }
	}
}
