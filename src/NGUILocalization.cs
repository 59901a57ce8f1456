using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Branevia.Integration.Rumble;
using UnityEngine;

/// <summary>
/// Answers localization keys in the current language. Each language is a text file of "key = value" lines
/// (blank lines and lines starting with "//" are skipped, "\n" in a value is a line break) named
/// "&lt;language&gt;.txt" under LocalizationFilesBasePath, loaded by WWW. A key the current language lacks
/// (or asked before any language is shown) gives the key itself. Setting currentLanguage to a loaded language
/// switches the texts at once; to one not loaded yet starts its load, the texts shown so far staying until it
/// arrives (for good, if it cannot be loaded). Each switch sends OnLocalize (with this object) to every active
/// GameObject, as NGUI's localization does.
/// </summary>
public class NGUILocalization : MonoBehaviour
{
	#region Fields

	private const string c_fileExtension = ".txt";

	private static NGUILocalization s_instance;

	private string m_language;
	private Dictionary<string, string> m_current;
	/// <summary>The languages loaded, by name.</summary>
	private readonly Dictionary<string, Dictionary<string, string>> m_loaded = new Dictionary<string, Dictionary<string, string>>();
	/// <summary>The languages whose load was asked and is still running.</summary>
	private readonly HashSet<string> m_loading = new HashSet<string>();
	/// <summary>The languages whose load ended, loaded or failed.</summary>
	private readonly HashSet<string> m_finished = new HashSet<string>();
	/// <summary>The languages LoadAllLanguagesFromWWW asked for.</summary>
	private readonly List<string> m_allLanguages = new List<string>();

	#endregion

	#region Access

	/// <summary>
	/// The localization of the running game: the one in the scene, else a new one on its own object kept across
	/// level loads.
	/// </summary>
	public static NGUILocalization instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<NGUILocalization>();
			}
			if (s_instance == null)
			{
				GameObject l_go = new GameObject("_NGUILocalization");
				DontDestroyOnLoad(l_go);
				s_instance = l_go.AddComponent<NGUILocalization>();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// The folder URL of the language files: "localization/" under the asset location of the launch data (ends
	/// with '/').
	/// </summary>
	public static string LocalizationFilesBasePath
	{
		get { return PlatformCanvas.Instance.RAPI.General.AssetPath + "/localization/"; }
	}

	/// <summary>The text of the key in the current language; the key itself when missing.</summary>
	public static string Localize(string p_key)
	{
		return instance.Get(p_key);
	}

	/// <summary>As Localize(p_key), but with p_emptyIfMissing a missing key gives an empty string.</summary>
	public static string Localize(string p_key, bool p_emptyIfMissing)
	{
		string l_value;
		if (instance.TryGet(p_key, out l_value))
		{
			return l_value;
		}
		return p_emptyIfMissing ? string.Empty : p_key;
	}

	/// <summary>The text of the key in the current language; the key itself when missing.</summary>
	public string Get(string p_key)
	{
		string l_value;
		return TryGet(p_key, out l_value) ? l_value : p_key;
	}

	private bool TryGet(string p_key, out string p_value)
	{
		p_value = null;
		return m_current != null && m_current.TryGetValue(p_key, out p_value);
	}

	/// <summary>The language shown (e.g. "en_US"); setting it switches the texts (see the class summary).</summary>
	public string currentLanguage
	{
		get { return m_language; }
		set
		{
			m_language = value;
			Dictionary<string, string> l_dictionary;
			if (m_loaded.TryGetValue(value, out l_dictionary))
			{
				Apply(l_dictionary);
			}
			else
			{
				LoadLanguageFromWWW(value);
			}
		}
	}

	/// <summary>The culture of the current language ("pt_BR" gives pt-BR), for dates and numbers.</summary>
	public CultureInfo GetCurrentCultureInfo()
	{
		return new CultureInfo(m_language.Replace('_', '-'));
	}

	#endregion

	#region Loading

	/// <summary>Starts loading the language's file, unless it is loaded or loading.</summary>
	public void LoadLanguageFromWWW(string p_language)
	{
		if (m_loaded.ContainsKey(p_language) || m_loading.Contains(p_language))
		{
			return;
		}
		m_loading.Add(p_language);
		m_finished.Remove(p_language);
		StartCoroutine(LoadLanguageRoutine(p_language));
	}

	/// <summary>Starts loading every language the launch data offers (its available locales).</summary>
	public void LoadAllLanguagesFromWWW()
	{
		foreach (string l_language in PlatformCanvas.Instance.RAPI.Localization.AvailableLocales.Keys)
		{
			if (!m_allLanguages.Contains(l_language))
			{
				m_allLanguages.Add(l_language);
			}
			LoadLanguageFromWWW(l_language);
		}
	}

	/// <summary>Whether the language's file has been loaded.</summary>
	public bool IsLanguageLoadedFromWWW(string p_language)
	{
		return m_loaded.ContainsKey(p_language);
	}

	/// <summary>
	/// The share (0 to 1) of the languages asked by LoadAllLanguagesFromWWW whose load has ended, loaded or failed;
	/// 0 before it is called.
	/// </summary>
	public float GetAllLanguagesWWWLoadingProgress()
	{
		if (m_allLanguages.Count == 0)
		{
			return 0f;
		}
		int l_done = 0;
		foreach (string l_language in m_allLanguages)
		{
			if (m_finished.Contains(l_language))
			{
				l_done++;
			}
		}
		return (float)l_done / m_allLanguages.Count;
	}

	private IEnumerator LoadLanguageRoutine(string p_language)
	{
		WWW l_www = new WWW(LocalizationFilesBasePath + p_language + c_fileExtension);
		yield return l_www;

		m_loading.Remove(p_language);
		m_finished.Add(p_language);
		if (!string.IsNullOrEmpty(l_www.error))
		{
			Debug.LogError("NGUILocalization: could not load language " + p_language + ": " + l_www.error);
			yield break;
		}
		Dictionary<string, string> l_dictionary = Parse(l_www.text);
		m_loaded[p_language] = l_dictionary;
		if (p_language == m_language)
		{
			Apply(l_dictionary);
		}
	}

	/// <summary>The "key = value" lines of a language file.</summary>
	private static Dictionary<string, string> Parse(string p_text)
	{
		Dictionary<string, string> l_dictionary = new Dictionary<string, string>();
		foreach (string l_rawLine in p_text.Split('\n'))
		{
			string l_line = l_rawLine.Trim();
			int l_separator = l_line.IndexOf('=');
			if (l_line.Length == 0 || l_line.StartsWith("//") || l_separator < 0)
			{
				continue;
			}
			string l_key = l_line.Substring(0, l_separator).Trim();
			string l_value = l_line.Substring(l_separator + 1).Trim().Replace("\\n", "\n");
			l_dictionary[l_key] = l_value;
		}
		return l_dictionary;
	}

	/// <summary>Shows the language's texts and tells every active object to localize again.</summary>
	private void Apply(Dictionary<string, string> p_dictionary)
	{
		m_current = p_dictionary;
		foreach (GameObject l_go in FindObjectsOfType<GameObject>())
		{
			l_go.SendMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	#endregion
}
