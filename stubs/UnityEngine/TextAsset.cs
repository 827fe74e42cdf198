// Stand-in for Unity's TextAsset: the text of a data file shipped under src/Resources/.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { return Encoding.UTF8.GetString(data); } }
	}
}
