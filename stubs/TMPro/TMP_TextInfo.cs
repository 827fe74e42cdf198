// Stand-in for TextMesh Pro's TMP_TextInfo and TMP_LineInfo: the layout of a text, per line.
namespace TMPro
{
	public class TMP_TextInfo
	{
		public TMP_LineInfo[] lineInfo;
	}

	public struct TMP_LineInfo
	{
		public float lineLength;
	}
}
