// Working replacement for Unity's WWWForm: fields sent as application/x-www-form-urlencoded, or as multipart/form-data once binary data is added.
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
	public class WWWForm
	{
		class Field { public string name, text, fileName, mimeType; public byte[] data; }
		readonly List<Field> fields = new List<Field>();
		bool multipart;

		public void AddField(string fieldName, string value) { fields.Add(new Field { name = fieldName, text = value ?? "" }); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			multipart = true;
			fields.Add(new Field { name = fieldName, data = contents ?? new byte[0], fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream" });
		}

		internal HttpContent ToContent()
		{
			if (!multipart)
			{
				var pairs = new List<KeyValuePair<string, string>>();
				foreach (var f in fields) pairs.Add(new KeyValuePair<string, string>(f.name, f.text));
				return new FormUrlEncodedContent(pairs);
			}
			var content = new MultipartFormDataContent();
			foreach (var f in fields)
			{
				if (f.data == null) { content.Add(new StringContent(f.text), f.name); continue; }
				var part = new ByteArrayContent(f.data);
				part.Headers.ContentType = MediaTypeHeaderValue.Parse(f.mimeType);
				content.Add(part, f.name, f.fileName);
			}
			return content;
		}
	}
}
