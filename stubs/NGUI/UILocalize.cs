// Stand-in for the NGUI UI toolkit: UILocalize, which puts the localized text of a key on its widget.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Puts the text localized for key on the widget of its object: a label's text (or, for the label of an
/// input field, the field's default text), or a sprite's name. With no key the label's text is the key. It
/// localizes at Start, on each later OnEnable and on the OnLocalize message (a language change). The text
/// comes from the game's NGUILocalization.Localize(string), found by name among the loaded assemblies (this
/// assembly cannot reference the game's); without it the key itself is used.
/// </summary>
public class UILocalize : MonoBehaviour
{
	public string key;

	private static MethodInfo s_localize;
	private bool m_hasStarted;

	private void Start()
	{
		m_hasStarted = true;
		Localize();
	}

	private void OnEnable()
	{
		if (m_hasStarted)
		{
			Localize();
		}
	}

	/// <summary>Sent by the game's localization when the language changes.</summary>
	private void OnLocalize(object p_localization)
	{
		Localize();
	}

	/// <summary>Puts the localized text on the widget now.</summary>
	public void Localize()
	{
		UIWidget l_widget = GetComponent<UIWidget>();
		UILabel l_label = l_widget as UILabel;
		UISprite l_sprite = l_widget as UISprite;
		if (string.IsNullOrEmpty(key) && l_label != null)
		{
			key = l_label.text;
		}
		string l_value = string.IsNullOrEmpty(key) ? "" : Lookup(key);
		if (l_label != null)
		{
			UIInput l_input = NGUITools.FindInParents<UIInput>(l_label.gameObject);
			if (l_input != null && l_input.label == l_label)
			{
				l_input.defaultText = l_value;
			}
			else
			{
				l_label.text = l_value;
			}
		}
		else if (l_sprite != null)
		{
			l_sprite.spriteName = l_value;
			l_sprite.MakePixelPerfect();
		}
	}

	/// <summary>The game's localization of the key (the key itself while the game's localization is not loaded).</summary>
	private static string Lookup(string p_key)
	{
		if (s_localize == null)
		{
			foreach (Assembly l_assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type l_type = l_assembly.GetType("NGUILocalization");
				MethodInfo l_method = l_type == null ? null : l_type.GetMethod("Localize", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string) }, null);
				if (l_method != null)
				{
					s_localize = l_method;
					break;
				}
			}
		}
		return s_localize == null ? p_key : (string)s_localize.Invoke(null, new object[] { p_key });
	}
}
