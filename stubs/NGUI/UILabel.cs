// Stand-in for the NGUI UI toolkit: UILabel, a text widget (its text and layout state; nothing is drawn).
using UnityEngine;

/// <summary>
/// A text widget. processedText is the text as it would show: without color tags when supportEncoding is on,
/// wrapped at lineWidth pixels (lineWidth / localScale.x in font units) and cut to maxLineCount lines, unless
/// shrinkToFit is on (then the text would be shrunk until all of it fits, so no line is cut).
/// </summary>
public class UILabel : UIWidget
{
	[SerializeField]
	private UIFont m_font;
	[SerializeField]
	private string m_text = "";
	[SerializeField]
	private int m_lineWidth;
	[SerializeField]
	private int m_maxLineCount;
	[SerializeField]
	private bool m_shrinkToFit;
	[SerializeField]
	private bool m_supportEncoding = true;
	[SerializeField]
	private UIFont.SymbolStyle m_symbolStyle = UIFont.SymbolStyle.Uncolored;

	#region State

	public UIFont font
	{
		get { return m_font; }
		set { m_font = value; }
	}

	/// <summary>The text as set (color tags included); null becomes "".</summary>
	public string text
	{
		get { return m_text; }
		set { m_text = value ?? ""; }
	}

	/// <summary>The widest a line may be, in pixels (0 = no limit).</summary>
	public int lineWidth
	{
		get { return m_lineWidth; }
		set { m_lineWidth = value; }
	}

	/// <summary>The most lines shown (0 = no limit).</summary>
	public int maxLineCount
	{
		get { return m_maxLineCount; }
		set { m_maxLineCount = value; }
	}

	public bool shrinkToFit
	{
		get { return m_shrinkToFit; }
		set { m_shrinkToFit = value; }
	}

	/// <summary>Whether color tags ([RRGGBB], [-]) in the text are read as colors rather than printed.</summary>
	public bool supportEncoding
	{
		get { return m_supportEncoding; }
		set { m_supportEncoding = value; }
	}

	public UIFont.SymbolStyle symbolStyle
	{
		get { return m_symbolStyle; }
		set { m_symbolStyle = value; }
	}

	#endregion

	#region Layout

	/// <summary>The text as it would show: plain, wrapped and cut (see the class summary).</summary>
	public string processedText
	{
		get
		{
			string l_plain = m_supportEncoding ? UIFont.StripEncoding(m_text) : m_text;
			float l_scale = cachedTransform.localScale.x;
			float l_maxWidth = m_lineWidth > 0 && l_scale > 0f ? m_lineWidth / l_scale : 0f;
			return UIFont.WrapText(l_plain, l_maxWidth, m_shrinkToFit ? 0 : m_maxLineCount);
		}
	}

	/// <summary>The printed size of processedText in font units (1 x 1 for empty text).</summary>
	public override Vector2 relativeSize
	{
		get
		{
			string l_shown = processedText;
			return l_shown.Length == 0 ? Vector2.one : UIFont.Measure(l_shown);
		}
	}

	#endregion
}
