// Stand-in for TextMesh Pro's TMP_Text: a text component that keeps its text, colour and font size; nothing is drawn.
using System;
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : MonoBehaviour
	{
		[SerializeField] string m_text = "";
		[SerializeField] Color m_fontColor = Color.white;
		[SerializeField] float m_fontSize = 36f;

		public string text { get { return m_text; } set { m_text = value ?? ""; } }
		public Color color { get { return m_fontColor; } set { m_fontColor = value; } }

		// Without a font to measure, each character advances half the font size (a monospace estimate).
		public TMP_TextInfo GetTextInfo(string text)
		{
			var lines = (text ?? "").Split('\n');
			var info = new TMP_TextInfo { lineInfo = new TMP_LineInfo[lines.Length] };
			for (int i = 0; i < lines.Length; i++)
				info.lineInfo[i].lineLength = lines[i].Length * m_fontSize * 0.5f;
			return info;
		}
	}
}
