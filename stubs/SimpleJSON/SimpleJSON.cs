// Working replacement for SimpleJSON: JSON.Parse builds a node tree (through Newtonsoft.Json) read by key, index and As* values, and written back by ToString.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
	}

	public class JSONNode
	{
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual JSONNode this[int aIndex] { get { return null; } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }

		public virtual void Add(string aKey, JSONNode aItem) { }
		public void Add(JSONNode aItem) { Add("", aItem); }
		public virtual JSONNode Remove(string aKey) { return null; }
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
		public IEnumerable<JSONNode> Children { get { return Childs; } }

		public virtual int AsInt
		{
			get { return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : (int)AsDouble; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}
		public virtual float AsFloat
		{
			get { return (float)AsDouble; }
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}
		public virtual double AsDouble
		{
			get { return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0.0; }
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}
		public virtual bool AsBool
		{
			get { return bool.TryParse(Value, out var v) && v; }
			set { Value = value ? "true" : "false"; }
		}
		public virtual JSONArray AsArray { get { return this as JSONArray; } }
		public virtual JSONClass AsObject { get { return this as JSONClass; } }

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode d) { return d == (object)null ? null : d.Value; }

		// A missing key answers a stand-in node that equals null, as SimpleJSON's lazy nodes do.
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && a is JSONLazyCreator) return true;
			if (ReferenceEquals(a, null) && b is JSONLazyCreator) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString()
		{
			var writer = new StringWriter();
			using (var json = new JsonTextWriter(writer)) Write(json);
			return writer.ToString();
		}

		internal virtual void Write(JsonWriter w) { w.WriteNull(); }

		// Text that is not JSON gives null.
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON)) return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
				{
					var token = JToken.ReadFrom(reader);
					while (reader.Read()) if (reader.TokenType != JsonToken.Comment) return null;
					return FromToken(token);
				}
			}
			catch (Exception) { return null; }
		}

		static JSONNode FromToken(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var obj = new JSONClass();
					foreach (var p in ((JObject)token).Properties()) obj.Add(p.Name, FromToken(p.Value));
					return obj;
				case JTokenType.Array:
					var arr = new JSONArray();
					foreach (var item in (JArray)token) arr.Add(FromToken(item));
					return arr;
				case JTokenType.Integer: return new JSONData(token.ToString(Formatting.None), JSONData.Kind.Number);
				case JTokenType.Float: return new JSONData(((double)token).ToString("R", CultureInfo.InvariantCulture), JSONData.Kind.Number);
				case JTokenType.Boolean: return new JSONData((bool)token ? "true" : "false", JSONData.Kind.Bool);
				case JTokenType.Null: case JTokenType.Undefined: return new JSONData("null", JSONData.Kind.Null);
				default: return new JSONData((string)token);
			}
		}
	}

	public class JSONArray : JSONNode, IEnumerable
	{
		readonly List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get { return aIndex < 0 || aIndex >= m_List.Count ? new JSONLazyCreator(this) : m_List[aIndex]; }
			set { if (aIndex < 0 || aIndex >= m_List.Count) m_List.Add(value); else m_List[aIndex] = value; }
		}
		public override JSONNode this[string aKey] { get { return new JSONLazyCreator(this); } set { m_List.Add(value); } }
		public override int Count { get { return m_List.Count; } }
		public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem); }
		public JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count) return null;
			var item = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return item;
		}
		public override IEnumerable<JSONNode> Childs { get { return m_List.ToArray(); } }
		public IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }

		internal override void Write(JsonWriter w)
		{
			w.WriteStartArray();
			foreach (var item in m_List) WriteChild(w, item);
			w.WriteEndArray();
		}

		internal static void WriteChild(JsonWriter w, JSONNode item) { if (ReferenceEquals(item, null)) w.WriteNull(); else item.Write(w); }
	}

	public class JSONClass : JSONNode, IEnumerable
	{
		readonly List<KeyValuePair<string, JSONNode>> m_Dict = new List<KeyValuePair<string, JSONNode>>();

		int IndexOf(string aKey) { return m_Dict.FindIndex(p => p.Key == aKey); }

		public override JSONNode this[string aKey]
		{
			get { int i = IndexOf(aKey); return i < 0 ? new JSONLazyCreator(this, aKey) : m_Dict[i].Value; }
			set { Add(aKey, value); }
		}
		public override JSONNode this[int aIndex]
		{
			get { return aIndex < 0 || aIndex >= m_Dict.Count ? null : m_Dict[aIndex].Value; }
			set { if (aIndex >= 0 && aIndex < m_Dict.Count) m_Dict[aIndex] = new KeyValuePair<string, JSONNode>(m_Dict[aIndex].Key, value); }
		}
		public override int Count { get { return m_Dict.Count; } }
		public IEnumerable<string> Keys { get { return m_Dict.Select(p => p.Key).ToArray(); } }

		public override void Add(string aKey, JSONNode aItem)
		{
			if (string.IsNullOrEmpty(aKey)) aKey = Guid.NewGuid().ToString();
			int i = IndexOf(aKey);
			if (i < 0) m_Dict.Add(new KeyValuePair<string, JSONNode>(aKey, aItem));
			else m_Dict[i] = new KeyValuePair<string, JSONNode>(aKey, aItem);
		}
		public override JSONNode Remove(string aKey)
		{
			int i = IndexOf(aKey);
			if (i < 0) return null;
			var item = m_Dict[i].Value;
			m_Dict.RemoveAt(i);
			return item;
		}
		public override IEnumerable<JSONNode> Childs { get { return m_Dict.Select(p => p.Value).ToArray(); } }
		public IEnumerator GetEnumerator() { return m_Dict.GetEnumerator(); }

		internal override void Write(JsonWriter w)
		{
			w.WriteStartObject();
			foreach (var p in m_Dict) { w.WritePropertyName(p.Key); JSONArray.WriteChild(w, p.Value); }
			w.WriteEndObject();
		}
	}

	public class JSONData : JSONNode
	{
		internal enum Kind { String, Number, Bool, Null }
		string m_Data;
		Kind kind;

		public JSONData(string aData) { m_Data = aData; }
		public JSONData(float aData) { AsFloat = aData; }
		public JSONData(double aData) { AsDouble = aData; }
		public JSONData(bool aData) { AsBool = aData; }
		public JSONData(int aData) { AsInt = aData; }
		internal JSONData(string aData, Kind kind) { m_Data = aData; this.kind = kind; }

		public override string Value { get { return m_Data; } set { m_Data = value; kind = Kind.String; } }
		public override int AsInt { get { return base.AsInt; } set { m_Data = value.ToString(CultureInfo.InvariantCulture); kind = Kind.Number; } }
		public override float AsFloat { get { return base.AsFloat; } set { m_Data = value.ToString("R", CultureInfo.InvariantCulture); kind = Kind.Number; } }
		public override double AsDouble { get { return base.AsDouble; } set { m_Data = value.ToString("R", CultureInfo.InvariantCulture); kind = Kind.Number; } }
		public override bool AsBool { get { return base.AsBool; } set { m_Data = value ? "true" : "false"; kind = Kind.Bool; } }

		internal override void Write(JsonWriter w)
		{
			switch (kind)
			{
				case Kind.Number: w.WriteRawValue(m_Data); break;
				case Kind.Bool: w.WriteRawValue(m_Data); break;
				case Kind.Null: w.WriteNull(); break;
				default: w.WriteValue(m_Data); break;
			}
		}
	}

	// Stands for a key or index that is not there: equals null, reads as empty, and assigning into it creates the object in its parent.
	class JSONLazyCreator : JSONNode
	{
		readonly JSONNode m_Node;
		readonly string m_Key;

		public JSONLazyCreator(JSONNode aNode) { m_Node = aNode; }
		public JSONLazyCreator(JSONNode aNode, string aKey) { m_Node = aNode; m_Key = aKey; }

		void Set(JSONNode aVal)
		{
			if (m_Key == null) m_Node[-1] = aVal; else m_Node[m_Key] = aVal;
		}

		public override JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this); }
			set { var tmp = new JSONArray(); tmp.Add(value); Set(tmp); }
		}
		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { var tmp = new JSONClass(); tmp.Add(aKey, value); Set(tmp); }
		}
		public override void Add(string aKey, JSONNode aItem)
		{
			var tmp = new JSONClass();
			tmp.Add(aKey, aItem);
			Set(tmp);
		}
		public override string Value { get { return ""; } set { Set(new JSONData(value)); } }
		public override int AsInt { get { return 0; } set { Set(new JSONData(value)); } }
		public override float AsFloat { get { return 0f; } set { Set(new JSONData(value)); } }
		public override double AsDouble { get { return 0.0; } set { Set(new JSONData(value)); } }
		public override bool AsBool { get { return false; } set { Set(new JSONData(value)); } }
		public override bool Equals(object obj) { return obj == null || ReferenceEquals(this, obj); }
		public override int GetHashCode() { return 0; }
		public override string ToString() { return ""; }
	}
}
