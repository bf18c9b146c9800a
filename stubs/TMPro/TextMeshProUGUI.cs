// Stand-in for the TextMesh Pro plug-in: a UI text that holds its text and style and works out its layout
// (lines, characters, sizes) from the text with a fixed advance per character and a fixed line height,
// wrapping words at its rect width.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_FontAsset : ScriptableObject { }

	public struct TMP_CharacterInfo
	{
		public Vector3 bottomLeft, bottomRight;
	}

	public class TMP_TextInfo
	{
		public int lineCount, characterCount;
		public TMP_CharacterInfo[] characterInfo;
	}

	public class TextMeshProUGUI : MaskableGraphic
	{
		const float Size = 36f;

		[SerializeField] string m_text = string.Empty;
		public string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
		public TMP_FontAsset font;
		public Material fontMaterial;
		public Color outlineColor = Color.black;
		public float characterSpacing, lineSpacing;
		public bool enableWordWrapping = true;
		public int maxVisibleCharacters = 99999;

		float CharWidth { get { return Size * (0.5f + characterSpacing / 100f); } }
		float LineHeight { get { return Size * (1.2f + lineSpacing / 100f); } }

		// the visible text (rich-text tags left out) cut into lines, wrapped at width when wrapping is on
		List<string> Lines(bool wrap)
		{
			List<string> lines = new List<string>();
			string visible = Regex.Replace(m_text, "<[^>]*>", string.Empty);
			if (visible.Length == 0) return lines;
			int max = wrap && enableWordWrapping ? Math.Max(1, (int)(rectTransform.sizeDelta.x / CharWidth)) : int.MaxValue;
			foreach (string paragraph in visible.Split('\n'))
			{
				string line = string.Empty;
				foreach (string word in paragraph.Split(' '))
				{
					string w = word;
					if (line.Length > 0 && line.Length + 1 + w.Length <= max) { line += " " + w; continue; }
					if (line.Length > 0) lines.Add(line);
					for (; w.Length > max; w = w.Substring(max)) lines.Add(w.Substring(0, max));
					line = w;
				}
				lines.Add(line);
			}
			return lines;
		}

		float Widest(List<string> lines)
		{
			int n = 0;
			foreach (string l in lines) n = Math.Max(n, l.Length);
			return n * CharWidth;
		}

		public TMP_TextInfo textInfo
		{
			get
			{
				List<string> lines = Lines(true);
				List<TMP_CharacterInfo> chars = new List<TMP_CharacterInfo>();
				for (int i = 0; i < lines.Count; i++)
					for (int j = 0; j < lines[i].Length; j++)
					{
						float y = -(i + 1) * LineHeight;
						chars.Add(new TMP_CharacterInfo { bottomLeft = new Vector3(j * CharWidth, y, 0f), bottomRight = new Vector3((j + 1) * CharWidth, y, 0f) });
					}
				return new TMP_TextInfo { lineCount = lines.Count, characterCount = chars.Count, characterInfo = chars.ToArray() };
			}
		}

		public float preferredWidth { get { return Widest(Lines(false)); } }
		public float preferredHeight { get { return Lines(true).Count * LineHeight; } }

		public Vector2 GetPreferredValues() { return new Vector2(preferredWidth, preferredHeight); }

		public Bounds bounds
		{
			get
			{
				List<string> lines = Lines(true);
				Vector3 size = new Vector3(Widest(lines), lines.Count * LineHeight, 0f);
				return new Bounds(new Vector3(size.x / 2f, -size.y / 2f, 0f), size);
			}
		}

		// the layout is worked out afresh on every query, so there is no mesh to rebuild
		public void ForceMeshUpdate() { }
	}
}
