// Stand-in for Unity's Material: keeps the values set on it by property name (colours, floats, textures, offsets);
// no shader runs.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly List<KeyValuePair<string, object>> properties = new List<KeyValuePair<string, object>>();
		internal Renderer owner;

		/// <summary>
		/// This stub's constructor needs no shader, unlike Unity, whose Material constructors each
		/// take a Shader or a Material.
		/// </summary>
		public Material() { name = "Default-Material"; }
		public Material(Material source)
		{
			name = source.name;
			properties.AddRange(source.properties);
		}

		object Get(string key)
		{
			foreach (var p in properties) if (p.Key == key) return p.Value;
			return null;
		}
		void Set(string key, object value)
		{
			int i = properties.FindIndex(p => p.Key == key);
			if (i >= 0) properties[i] = new KeyValuePair<string, object>(key, value);
			else properties.Add(new KeyValuePair<string, object>(key, value));
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string name, Color value) { Set(name, value); }
		public Color GetColor(string name) { return Get(name) is Color c ? c : Color.white; }
		public void SetFloat(string name, float value) { Set(name, value); }
		public float GetFloat(string name) { return Get(name) is float f ? f : 0f; }
		public void SetTexture(string name, Texture value) { Set(name, value); }
		public void SetTextureOffset(string name, Vector2 value) { Set(name + "@offset", value); }
		public Vector2 GetTextureOffset(string name) { return Get(name + "@offset") is Vector2 v ? v : Vector2.zero; }
	}
}
