// Working replacement for LitJson: JsonMapper maps JSON to and from objects (their public fields and properties) and JsonData, through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
	public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

	public class JsonException : Exception
	{
		public JsonException(string message) : base(message) { }
		public JsonException(string message, Exception inner) : base(message, inner) { }
	}

	public static class JsonMapper
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			DateParseHandling = DateParseHandling.None,
			FloatParseHandling = FloatParseHandling.Double,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
		};

		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, Formatting.None, settings); }

		public static JsonData ToObject(string json) { return ToObject<JsonData>(json); }

		public static T ToObject<T>(string json)
		{
			try { return JsonConvert.DeserializeObject<T>(json, settings); }
			catch (Exception e) { throw new JsonException("Invalid JSON: " + e.Message, e); }
		}
	}

	[JsonConverter(typeof(JsonDataConverter))]
	public class JsonData
	{
		JsonType type;
		object value;
		Dictionary<string, JsonData> fields;
		List<string> order;
		List<JsonData> items;

		public JsonData() { }
		public JsonData(bool v) { type = JsonType.Boolean; value = v; }
		public JsonData(int v) { type = JsonType.Int; value = v; }
		public JsonData(long v) { type = JsonType.Long; value = v; }
		public JsonData(double v) { type = JsonType.Double; value = v; }
		public JsonData(string v) { type = JsonType.String; value = v; }

		public JsonType GetJsonType() { return type; }
		public bool IsObject { get { return type == JsonType.Object; } }
		public bool IsArray { get { return type == JsonType.Array; } }
		public bool IsString { get { return type == JsonType.String; } }
		public bool IsInt { get { return type == JsonType.Int; } }
		public bool IsLong { get { return type == JsonType.Long; } }
		public bool IsDouble { get { return type == JsonType.Double; } }
		public bool IsBoolean { get { return type == JsonType.Boolean; } }

		public int Count { get { return type == JsonType.Object ? order.Count : type == JsonType.Array ? items.Count : 0; } }
		public ICollection<string> Keys { get { AsObject(); return order; } }
		public bool ContainsKey(string key) { return type == JsonType.Object && fields.ContainsKey(key); }

		public JsonData this[string key]
		{
			get { AsObject(); return fields[key]; }
			set
			{
				AsObject();
				if (!fields.ContainsKey(key)) order.Add(key);
				fields[key] = value;
			}
		}

		public JsonData this[int index]
		{
			get { return type == JsonType.Object ? fields[order[index]] : AsArray()[index]; }
			set { if (type == JsonType.Object) fields[order[index]] = value; else AsArray()[index] = value; }
		}

		public int Add(object item)
		{
			AsArray().Add(item as JsonData ?? Wrap(item));
			return items.Count - 1;
		}

		public void Clear()
		{
			if (type == JsonType.Object) { fields.Clear(); order.Clear(); }
			else if (type == JsonType.Array) items.Clear();
		}

		void AsObject()
		{
			if (type == JsonType.Object) return;
			if (type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
			type = JsonType.Object; fields = new Dictionary<string, JsonData>(); order = new List<string>();
		}

		List<JsonData> AsArray()
		{
			if (type == JsonType.Array) return items;
			if (type != JsonType.None) throw new InvalidOperationException("Instance of JsonData is not a list");
			type = JsonType.Array; items = new List<JsonData>();
			return items;
		}

		static JsonData Wrap(object v)
		{
			switch (v)
			{
				case null: return null;
				case bool x: return new JsonData(x);
				case int x: return new JsonData(x);
				case long x: return new JsonData(x);
				case float x: return new JsonData((double)x);
				case double x: return new JsonData(x);
				case string x: return new JsonData(x);
				default: return FromToken(JToken.FromObject(v));
			}
		}

		public static implicit operator JsonData(bool v) { return new JsonData(v); }
		public static implicit operator JsonData(int v) { return new JsonData(v); }
		public static implicit operator JsonData(long v) { return new JsonData(v); }
		public static implicit operator JsonData(double v) { return new JsonData(v); }
		public static implicit operator JsonData(string v) { return new JsonData(v); }

		public static explicit operator bool(JsonData d) { return d.Scalar<bool>(JsonType.Boolean); }
		public static explicit operator string(JsonData d) { return d.Scalar<string>(JsonType.String); }
		public static explicit operator double(JsonData d) { return d.type == JsonType.Double ? (double)d.value : d.type == JsonType.Int || d.type == JsonType.Long ? Convert.ToDouble(d.value) : d.Scalar<double>(JsonType.Double); }
		public static explicit operator int(JsonData d) { return d.type == JsonType.Long ? checked((int)(long)d.value) : d.Scalar<int>(JsonType.Int); }
		public static explicit operator long(JsonData d) { return d.type == JsonType.Int ? (int)d.value : d.Scalar<long>(JsonType.Long); }

		T Scalar<T>(JsonType expected)
		{
			if (type != expected) throw new InvalidCastException("Instance of JsonData doesn't hold a " + expected);
			return (T)value;
		}

		public string ToJson()
		{
			var writer = new StringWriter();
			using (var json = new JsonTextWriter(writer)) Write(json);
			return writer.ToString();
		}

		public override string ToString()
		{
			switch (type)
			{
				case JsonType.Object: case JsonType.Array: case JsonType.None: return ToJson();
				case JsonType.Double: return ((double)value).ToString("R", CultureInfo.InvariantCulture);
				case JsonType.Boolean: return (bool)value ? "True" : "False";
				default: return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		internal void Write(JsonWriter w)
		{
			switch (type)
			{
				case JsonType.Object:
					w.WriteStartObject();
					foreach (var k in order) { w.WritePropertyName(k); Write(w, fields[k]); }
					w.WriteEndObject();
					break;
				case JsonType.Array:
					w.WriteStartArray();
					foreach (var item in items) Write(w, item);
					w.WriteEndArray();
					break;
				case JsonType.None: w.WriteNull(); break;
				default: w.WriteValue(value); break;
			}
		}

		static void Write(JsonWriter w, JsonData d) { if (d == null) w.WriteNull(); else d.Write(w); }

		internal static JsonData FromToken(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var obj = new JsonData();
					obj.AsObject();
					foreach (var p in ((JObject)token).Properties()) obj[p.Name] = FromToken(p.Value);
					return obj;
				case JTokenType.Array:
					var arr = new JsonData();
					var list = arr.AsArray();
					foreach (var item in (JArray)token) list.Add(FromToken(item));
					return arr;
				case JTokenType.Integer:
					var v = ((JValue)token).Value;
					if (v is long l) return l >= int.MinValue && l <= int.MaxValue ? new JsonData((int)l) : new JsonData(l);
					return new JsonData((double)token);
				case JTokenType.Float: return new JsonData((double)token);
				case JTokenType.Boolean: return new JsonData((bool)token);
				case JTokenType.Null: case JTokenType.Undefined: return null;
				default: return new JsonData((string)token);
			}
		}
	}

	class JsonDataConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType) { return objectType == typeof(JsonData); }
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) { return JsonData.FromToken(JToken.ReadFrom(reader)); }
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { ((JsonData)value).Write(writer); }
	}
}
