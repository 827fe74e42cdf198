// Working replacement for the Unity asset "JSONObject": parses JSON (through Newtonsoft.Json) into a tree of nodes and writes it back.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys;
	public string str;
	public double n;
	public long i;
	public bool useInt;
	public bool b;

	public JSONObject() { }
	public JSONObject(string str) : this(str, false) { }

	// Text that is not JSON (or, when strict, not an object or array) leaves a NULL node.
	public JSONObject(string str, bool strict)
	{
		if (string.IsNullOrWhiteSpace(str)) return;
		str = str.Trim();
		if (strict && str[0] != '{' && str[0] != '[') return;
		JToken token;
		try
		{
			using (var reader = new JsonTextReader(new StringReader(str)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
			{
				token = JToken.ReadFrom(reader);
				while (reader.Read()) if (reader.TokenType != JsonToken.Comment) return;
			}
		}
		catch (Exception) { return; }
		Read(token);
	}

	JSONObject(JToken token) { Read(token); }

	void Read(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				type = Type.OBJECT;
				keys = new List<string>();
				foreach (var p in ((JObject)token).Properties()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
				break;
			case JTokenType.Array:
				type = Type.ARRAY;
				foreach (var item in (JArray)token) list.Add(new JSONObject(item));
				break;
			case JTokenType.Integer:
				type = Type.NUMBER;
				var v = ((JValue)token).Value;
				if (v is long l) { i = l; n = l; useInt = true; }
				else n = (double)token;
				break;
			case JTokenType.Float: type = Type.NUMBER; n = (double)token; break;
			case JTokenType.Boolean: type = Type.BOOL; b = (bool)token; break;
			case JTokenType.Null: case JTokenType.Undefined: type = Type.NULL; break;
			default: type = Type.STRING; str = (string)token; break;
		}
	}

	public float f { get { return (float)n; } }
	public int Count { get { return list.Count; } }
	public bool IsNull { get { return type == Type.NULL; } }
	public bool IsArray { get { return type == Type.ARRAY; } }

	public JSONObject this[int index] { get { return list[index]; } }
	public JSONObject this[string name] { get { return GetField(name); } }

	public bool HasField(string name) { return keys != null && keys.Contains(name); }
	public bool hasFieldOfType(string name, Type fieldType) { JSONObject field = GetField(name); return field != null && field.type == fieldType; }
	public JSONObject GetField(string name)
	{
		int index = keys == null ? -1 : keys.IndexOf(name);
		return index < 0 ? null : list[index];
	}

	public void Add(JSONObject obj)
	{
		if (type != Type.ARRAY) { type = Type.ARRAY; keys = null; list.Clear(); }
		list.Add(obj ?? new JSONObject());
	}

	public void AddField(string name, JSONObject obj)
	{
		if (type != Type.OBJECT) { type = Type.OBJECT; keys = new List<string>(); list.Clear(); }
		keys.Add(name);
		list.Add(obj ?? new JSONObject());
	}
	public void AddField(string name, string val) { AddField(name, val == null ? new JSONObject() : new JSONObject { type = Type.STRING, str = val }); }
	public void AddField(string name, int val) { AddField(name, new JSONObject { type = Type.NUMBER, n = val, i = val, useInt = true }); }

	// A node is true when it exists and holds a value (a NULL node, as from text that is not JSON, is false).
	public static implicit operator bool(JSONObject o) { return !ReferenceEquals(o, null) && o.type != Type.NULL; }

	public override string ToString()
	{
		var writer = new StringWriter();
		using (var json = new JsonTextWriter(writer)) Write(json);
		return writer.ToString();
	}

	void Write(JsonWriter w)
	{
		switch (type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for (int k = 0; k < list.Count; k++) { w.WritePropertyName(keys[k]); list[k].Write(w); }
				w.WriteEndObject();
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach (var item in list) item.Write(w);
				w.WriteEndArray();
				break;
			case Type.STRING: w.WriteValue(str); break;
			case Type.NUMBER: if (useInt) w.WriteValue(i); else w.WriteValue(n); break;
			case Type.BOOL: w.WriteValue(b); break;
			default: w.WriteNull(); break;
		}
	}
}
