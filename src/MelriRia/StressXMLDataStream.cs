using System.IO;
using UnityEngine;

namespace MelriRia
{
	// Loads an asset bundle shipped with the app from its 'Content' folder
	public static class StressXMLDataStream
	{
		/// <summary>
		/// fileName is relative to the Content folder under Application.dataPath; Unity's
		/// LoadFromFile returns null when the bundle cannot be loaded.
		/// </summary>
		public static AssetBundle loadContentAssetBundle(string fileName)
		{
			return AssetBundle.LoadFromFile(Path.Combine(Application.dataPath, "Content", fileName));
		}
	}
}
