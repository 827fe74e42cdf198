// Working replacement for Unity's WWWForm: fields sent as application/x-www-form-urlencoded.
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		/// <summary>
		/// A null value is sent as an empty field in this stub, while Unity's AddField throws on
		/// it.
		/// </summary>
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }

		internal HttpContent ToContent() { return new FormUrlEncodedContent(fields); }
	}
}
