// Stand-in for TextMesh Pro's TextMeshPro (nothing is drawn here): the text, its colour and a size measured from
// its characters and lines (a character is half the font size wide, a line 1.2 font sizes high).
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public float fontSize { get; set; } = 36f;

		public float alpha
		{
			get => color.a;
			set => color = new Color(color.r, color.g, color.b, value);
		}

		public float renderedWidth => Lines(text).Select(o => o.Length).DefaultIfEmpty(0).Max() * fontSize * 0.5f;
		public float renderedHeight => Lines(text).Length * fontSize * 1.2f;

		public void ForceMeshUpdate() { }

		public TMP_TextInfo GetTextInfo(string text) => new TMP_TextInfo { lineCount = Lines(text).Length };

		// Lines without rich-text tags; no text has no line.
		static string[] Lines(string text) =>
			string.IsNullOrEmpty(text) ? new string[0] : Regex.Replace(text, "<[^>]*>", "").Replace("\r", "").Split('\n');
	}

	public class TMP_TextInfo
	{
		public int lineCount;
	}
}
