// Working replacement for Facebook's MiniJSON: Json.Deserialize gives Dictionary<string,object>/List<object>/long/double/string/bool/null and Json.Serialize writes them, through Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Text that is not JSON gives null.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
				{
					var token = JToken.ReadFrom(reader);
					while (reader.Read()) if (reader.TokenType != JsonToken.Comment) return null;
					return ToPlain(token);
				}
			}
			catch (Exception) { return null; }
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var dict = new Dictionary<string, object>();
					foreach (var p in ((JObject)token).Properties()) dict[p.Name] = ToPlain(p.Value);
					return dict;
				case JTokenType.Array:
					var list = new List<object>();
					foreach (var item in (JArray)token) list.Add(ToPlain(item));
					return list;
				case JTokenType.Integer: return ((JValue)token).Value is long l ? (object)l : (double)token;
				case JTokenType.Float: return (double)token;
				case JTokenType.Boolean: return (bool)token;
				case JTokenType.Null: case JTokenType.Undefined: return null;
				default: return (string)token;
			}
		}

		public static string Serialize(object obj)
		{
			var writer = new StringWriter();
			using (var json = new JsonTextWriter(writer)) Write(json, obj);
			return writer.ToString();
		}

		static void Write(JsonWriter w, object value)
		{
			switch (value)
			{
				case null: w.WriteNull(); break;
				case string s: w.WriteValue(s); break;
				case bool b: w.WriteValue(b); break;
				case char c: w.WriteValue(c.ToString()); break;
				case float f: w.WriteValue(f); break;
				case double d: w.WriteValue(d); break;
				case decimal m: w.WriteValue(m); break;
				case IDictionary dict:
					w.WriteStartObject();
					foreach (DictionaryEntry e in dict) { w.WritePropertyName(e.Key.ToString()); Write(w, e.Value); }
					w.WriteEndObject();
					break;
				case IList list:
					w.WriteStartArray();
					foreach (var item in list) Write(w, item);
					w.WriteEndArray();
					break;
				case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _:
					w.WriteValue(Convert.ToInt64(value)); break;
				case ulong u: w.WriteValue(u); break;
				default: w.WriteValue(value.ToString()); break;
			}
		}
	}
}
