// Stand-in for TextMesh Pro's TMP_TextInfo and TMP_LineInfo: the layout of a text, per line.
namespace TMPro
{
	public class TMP_TextInfo
	{
		public int characterCount;
		public int lineCount;
		public TMP_LineInfo[] lineInfo;
	}

	public struct TMP_LineInfo
	{
		public int characterCount;
		public float lineLength;
	}
}
