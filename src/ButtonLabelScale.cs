using UnityEngine;

/// <summary>
/// Make sure we always get a label
/// </summary>
[RequireComponent(typeof(UILabel))]
public class ButtonLabelScale : MonoBehaviour
{
	// Max number of lines
	public int MaxLines = 1;
	// Max width of each line. (only for calculation).
	public int MaxLineWidth;

	// Internal reference to the label object
	UILabel m_label;
	// Default width, lines and shrink value.
	int m_defaultMaxLineWidth;
	int m_defaultMaxLines;
	bool m_defaultShrink;
	string m_previousText;

	void Awake()
	{
		m_label = gameObject.GetComponent< UILabel >();
		m_defaultMaxLineWidth = m_label.lineWidth;
		m_defaultMaxLines = m_label.maxLineCount;
		m_defaultShrink = m_label.shrinkToFit;
		m_previousText = m_label.text;

		RescaleLabel();
	}
	
	void Update()
	{
		// Checked each frame; the label is only resized when its text has changed.
		if ( !m_previousText.Equals( m_label.text ) )
		{
			RescaleLabel();
			m_previousText = m_label.text;
		}
	}

	void RescaleLabel()
	{
		// The printed width is scaled by the local X scale so it is compared in the same units as
		// MaxLineWidth.
		float width = m_label.font.CalculatePrintedSize( m_label.text, false, UIFont.SymbolStyle.None ).x
					* m_label.transform.localScale.x;

		// Too wide text is wrapped to MaxLines and shrunk; text that fits gets the values captured
		// in Awake back.
		if ( width > MaxLineWidth )
		{
			m_label.lineWidth = MaxLineWidth;
			m_label.maxLineCount = MaxLines;
			m_label.shrinkToFit = true;
		}
		else // switch it back to default value
		{
			m_label.lineWidth = m_defaultMaxLineWidth;
			m_label.maxLineCount = m_defaultMaxLines;
			m_label.shrinkToFit = m_defaultShrink;
		}
	}
}
