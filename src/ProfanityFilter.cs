using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Masks profane words in chat text: each whole word (or phrase) of the word list, whatever its case, becomes as
/// many '*' as it has characters. The list is the text asset "profanity" (one word or phrase a line).
/// </summary>
public class ProfanityFilter
{
	private const string c_wordListAsset = "profanity";

	private readonly Regex m_words;

	public ProfanityFilter()
	{
		TextAsset l_list = Resources.Load<TextAsset>(c_wordListAsset);
		StringBuilder l_pattern = new StringBuilder();
		if (l_list != null)
		{
			foreach (string l_rawLine in l_list.text.Split('\n'))
			{
				string l_word = l_rawLine.Trim();
				if (l_word.Length == 0)
				{
					continue;
				}
				l_pattern.Append(l_pattern.Length == 0 ? "" : "|").Append(Regex.Escape(l_word));
			}
		}
		if (l_pattern.Length > 0)
		{
			m_words = new Regex(@"\b(" + l_pattern + @")\b", RegexOptions.IgnoreCase);
		}
	}

	/// <summary>The text with every listed word masked.</summary>
	public string Filter(string p_text)
	{
		if (m_words == null)
		{
			return p_text;
		}
		return m_words.Replace(p_text, p_match => new string('*', p_match.Length));
	}
}
