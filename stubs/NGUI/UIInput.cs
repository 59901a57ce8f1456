// Stand-in for the NGUI UI toolkit: UIInput, a text input field (its text, focus and submit).
using UnityEngine;

/// <summary>
/// A text field shown through its label: while selected the label shows the text followed by the caret "|";
/// otherwise the text, or defaultText when the text is empty. Return (or keypad Enter) while selected submits:
/// onSubmit gets the text, then the field loses the focus. Being selected is being UICamera.selectedObject.
/// The stand-in has no typing: code (or a test) sets text.
/// </summary>
public class UIInput : MonoBehaviour
{
	/// <summary>Gets the submitted text.</summary>
	public delegate void OnSubmit(string p_inputString);

	private const string c_caret = "|";

	/// <summary>The label the field shows through (the first UILabel below it when not set).</summary>
	public UILabel label;
	/// <summary>Called with the text when it is submitted.</summary>
	public OnSubmit onSubmit;

	private string m_text = "";
	private string m_defaultText = "";

	/// <summary>Takes the label's text as the default text, as the field starts out showing it.</summary>
	private void Awake()
	{
		if (label == null)
		{
			label = GetComponentInChildren<UILabel>();
		}
		if (label != null)
		{
			m_defaultText = label.text;
		}
	}

	#region State

	/// <summary>The typed text (null becomes "").</summary>
	public string text
	{
		get { return m_text; }
		set
		{
			m_text = value ?? "";
			UpdateLabel();
		}
	}

	/// <summary>What the label shows while the text is empty and the field not selected.</summary>
	public string defaultText
	{
		get { return m_defaultText; }
		set
		{
			m_defaultText = value;
			UpdateLabel();
		}
	}

	/// <summary>Whether the field has the input focus (is UICamera.selectedObject).</summary>
	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value)
			{
				UICamera.selectedObject = gameObject;
			}
			else if (UICamera.selectedObject == gameObject)
			{
				UICamera.selectedObject = null;
			}
			UpdateLabel();
		}
	}

	#endregion

	#region Submitting

	private void Update()
	{
		if (selected && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
		{
			if (onSubmit != null)
			{
				onSubmit(m_text);
			}
			selected = false;
		}
	}

	private void UpdateLabel()
	{
		if (label == null)
		{
			return;
		}
		if (selected)
		{
			label.text = m_text + c_caret;
		}
		else
		{
			label.text = m_text.Length == 0 ? m_defaultText : m_text;
		}
	}

	#endregion
}
