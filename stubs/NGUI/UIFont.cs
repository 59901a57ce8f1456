// Stand-in for the NGUI UI toolkit: UIFont, a font's text measuring (fixed glyph metrics; no glyphs are drawn).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A font. The stand-in has no glyph data: every character advances half a line (c_advance) and a line is 1
/// high, in units of the font size, as NGUI's printed sizes are. Color tags ([RRGGBB], [-]) take no room when
/// encoding is on.
/// </summary>
public class UIFont : MonoBehaviour
{
	/// <summary>How emoticon symbols are printed (the stand-in's font has no symbols).</summary>
	public enum SymbolStyle
	{
		None,
		Uncolored,
		Colored
	}

	/// <summary>The advance of every character, in line heights.</summary>
	private const float c_advance = 0.5f;

	/// <summary>
	/// The size the text takes when printed, in units of the font size: x is the longest line's length times
	/// the advance, y the number of lines (zero for empty text). The font has no symbols, so p_symbolStyle
	/// changes nothing.
	/// </summary>
	public Vector2 CalculatePrintedSize(string p_text, bool p_encoding, SymbolStyle p_symbolStyle)
	{
		return Measure(p_encoding ? StripEncoding(p_text) : p_text);
	}

	#region Text helpers (for UILabel)

	/// <summary>The printed size of plain text (see CalculatePrintedSize).</summary>
	internal static Vector2 Measure(string p_text)
	{
		if (string.IsNullOrEmpty(p_text))
		{
			return Vector2.zero;
		}
		string[] l_lines = p_text.Split('\n');
		int l_longest = 0;
		foreach (string l_line in l_lines)
		{
			l_longest = Mathf.Max(l_longest, l_line.Length);
		}
		return new Vector2(l_longest * c_advance, l_lines.Length);
	}

	/// <summary>The text without its color tags: [RRGGBB] (six hex digits) and [-].</summary>
	internal static string StripEncoding(string p_text)
	{
		if (string.IsNullOrEmpty(p_text))
		{
			return p_text;
		}
		StringBuilder l_plain = new StringBuilder(p_text.Length);
		int i = 0;
		while (i < p_text.Length)
		{
			int l_tag = TagLength(p_text, i);
			if (l_tag > 0)
			{
				i += l_tag;
			}
			else
			{
				l_plain.Append(p_text[i]);
				i++;
			}
		}
		return l_plain.ToString();
	}

	/// <summary>
	/// Wraps plain text to lines of at most p_maxWidth (in units of the font size; 0 = no wrapping), breaking
	/// between words (or inside a word longer than a line), and keeps the first p_maxLines lines (0 = all).
	/// </summary>
	internal static string WrapText(string p_text, float p_maxWidth, int p_maxLines)
	{
		if (string.IsNullOrEmpty(p_text))
		{
			return "";
		}
		int l_maxChars = p_maxWidth > 0f ? Mathf.Max(1, Mathf.FloorToInt(p_maxWidth / c_advance)) : int.MaxValue;
		List<string> l_lines = new List<string>();
		foreach (string l_paragraph in p_text.Split('\n'))
		{
			WrapParagraph(l_paragraph, l_maxChars, l_lines);
		}
		if (p_maxLines > 0 && l_lines.Count > p_maxLines)
		{
			l_lines.RemoveRange(p_maxLines, l_lines.Count - p_maxLines);
		}
		return string.Join("\n", l_lines);
	}

	private static void WrapParagraph(string p_paragraph, int p_maxChars, List<string> p_lines)
	{
		string l_line = "";
		foreach (string l_word in p_paragraph.Split(' '))
		{
			string l_candidate = l_line.Length == 0 ? l_word : l_line + " " + l_word;
			if (l_candidate.Length <= p_maxChars)
			{
				l_line = l_candidate;
				continue;
			}
			if (l_line.Length > 0)
			{
				p_lines.Add(l_line);
			}
			l_line = l_word;
			while (l_line.Length > p_maxChars)
			{
				p_lines.Add(l_line.Substring(0, p_maxChars));
				l_line = l_line.Substring(p_maxChars);
			}
		}
		p_lines.Add(l_line);
	}

	/// <summary>The length of the color tag starting at p_index, or 0 when none starts there.</summary>
	private static int TagLength(string p_text, int p_index)
	{
		if (p_text[p_index] != '[')
		{
			return 0;
		}
		if (p_index + 2 < p_text.Length && p_text[p_index + 1] == '-' && p_text[p_index + 2] == ']')
		{
			return 3;
		}
		if (p_index + 7 < p_text.Length && p_text[p_index + 7] == ']')
		{
			for (int i = p_index + 1; i < p_index + 7; i++)
			{
				if (!System.Uri.IsHexDigit(p_text[i]))
				{
					return 0;
				}
			}
			return 8;
		}
		return 0;
	}

	#endregion
}
