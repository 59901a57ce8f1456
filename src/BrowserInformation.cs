/*
 * Gathers browser details for a web build. It lazily creates one GameObject carrying this
 * component, then uses Application.ExternalEval to ask the page to send navigator.appVersion,
 * userAgent and appName back through SendMessage to the setters below. About a second later it
 * parses the user agent into a name, a version string and a major version. When a value is missing
 * or parsing throws, every field becomes "unknown". It then raises onBrowserDataReceived once.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Browser information container.
/// </summary>
public class BrowserInformation : MonoBehaviour
{
	/// <summary>
	/// Must equal the GameObject's name, because the page's SendMessage finds the receiver by that
	/// name.
	/// </summary>
	private const string BROWSER_INFORMATION_HELPER = "BrowserInformationContainer";
	private static BrowserInformation m_browserInformation = null;

	#region Public Methods

	public event Action<BrowserInformation> onBrowserDataReceived;

	#endregion

	#region Browser Information Variables

	public static BrowserInformation BrowserData
	{
		get { return Initialize(); }
	}

	private string m_browserName = string.Empty;

    public string BrowserName
	{
        get { return m_browserName; }
	}

	private string m_fullVersion = string.Empty;

    public string FullVersion
	{
        get { return m_fullVersion; }
	}

	private int m_majorVersion = -1;

    public int MajorVersion
	{
        get { return m_majorVersion; }
	}

	private string m_appName = string.Empty;

    public string AppName
	{
        get { return m_appName; }
	}

	private string m_userAgent = string.Empty;

    public string UserAgent
	{
        get { return m_userAgent; }
	}

	#endregion

	/// <summary>
	/// Later calls return the same instance without collecting again, so a handler attached after
	/// the event has fired is never called.
	/// </summary>
	public static BrowserInformation Initialize()
	{
		if (m_browserInformation != null)
		{
			return m_browserInformation;
		}

		GameObject browserInformationHelper = new GameObject(BROWSER_INFORMATION_HELPER);
		m_browserInformation = browserInformationHelper.AddComponent<BrowserInformation>();

		m_browserInformation.CollectBrowserData();
		return m_browserInformation;
	}

	private void CollectBrowserData()
	{
        StartCoroutine(WaitAndCompute());
	}

	private IEnumerator WaitAndCompute()
	{
		m_fullVersion = string.Empty;
		m_userAgent = string.Empty;
		m_appName = string.Empty;

		// Yielding first returns control to Initialize's caller before any request goes out. The
		// event comes no sooner than a second later, so a handler attached right after Initialize
		// still receives it.
		yield return null;
        Application.ExternalEval("GetUnity().SendMessage('" + BROWSER_INFORMATION_HELPER + "', 'SetAppVersion', navigator.appVersion);");
		yield return null; 
        Application.ExternalEval("GetUnity().SendMessage('" + BROWSER_INFORMATION_HELPER + "', 'SetUserAgent', navigator.userAgent);"); 
		yield return null; 
        Application.ExternalEval("GetUnity().SendMessage('" + BROWSER_INFORMATION_HELPER + "', 'SetBrowserName', navigator.appName);");

		// Replies arrive asynchronously through SendMessage. A fixed one-second wait plus a frame
		// is the only allowance made for them.
		yield return new WaitForSeconds(1f);
		yield return null;
		
		// Any empty reply sends everything to "unknown", including values that did arrive.
		if(string.IsNullOrEmpty(m_fullVersion) || string.IsNullOrEmpty(m_userAgent) || string.IsNullOrEmpty(m_appName))
		{
			Debug.LogWarning("Failed to load browser information.");
			ComputeForUnknownData();
		}
		else
        {
            try
            {
                ComputeData();
            }
            catch (Exception e)
            {
                Debug.LogWarning("An exception occurred while processing browser information: " + e);
                ComputeForUnknownData();
            }
		}

		Debug.Log("Browser information: " + ToString());
		if(onBrowserDataReceived != null)
		{
			onBrowserDataReceived(this);
		}
	}

	private void ComputeForUnknownData()
	{
		m_browserName = "unknown";
		m_fullVersion = "unknown";
		m_majorVersion = 0;
		m_appName = "unknown";
		m_userAgent = "unknown";
	}

	/// <summary>
	/// Tests the user agent for fixed markers in order, and the first match wins. The version
	/// starts one character past the marker, for example marker length 6 plus 1 gives offset 7. Two
	/// branches then prefer the text after "Version". The result is cut at the first ';' and then
	/// at the first space.
	/// </summary>
	private void ComputeData()
	{
		int index;

		if ((index = m_userAgent.IndexOf("Opera")) != -1)
		{
			m_browserName = "Opera";
			m_fullVersion = m_userAgent.Substring(index + 6);
			if ((index = m_userAgent.IndexOf("Version")) != -1)
				m_fullVersion = m_userAgent.Substring(index + 8);
		}
		else if ((index = m_userAgent.IndexOf("MSIE")) != -1)
		{
			m_browserName = "Microsoft Internet Explorer";
			m_fullVersion = m_userAgent.Substring(index + 5);
		}
		else if ((index = m_userAgent.IndexOf("Chrome")) != -1)
		{
			m_browserName = "Chrome";
			m_fullVersion = m_userAgent.Substring(index + 7);
		}
		else if ((index = m_userAgent.IndexOf("Safari")) != -1)
		{
			m_browserName = "Safari";
			m_fullVersion = m_userAgent.Substring(index + 7);
			if ((index = m_userAgent.IndexOf("Version")) != -1)
				m_fullVersion = m_userAgent.Substring(index + 8);
		}
		else if((index = m_userAgent.IndexOf("Firefox")) != -1)
		{ 
			m_browserName = "Firefox"; 
			m_fullVersion = m_userAgent.Substring(index + 8);
		}
		else
		{
			// Fallback uses the last word. For "Foo Bar/2.5", j = 4 and the last '/' is at 7, so
			// the name is "Bar" and the version is "2.5". With no '/' after the last space, the
			// version keeps the navigator.appVersion text.
			int j = m_userAgent.LastIndexOf(' ') + 1;
			int j2 = j;

			if (j < (index = m_userAgent.LastIndexOf('/')))
			{
				m_browserName = m_userAgent.Substring(j2, index - j2);
				m_fullVersion = m_userAgent.Substring(index + 1);

				// Lowercase and uppercase forms match only when the name has no cased letters,
				// such as "123". The appName reply is used instead.
				if (m_browserName.ToLower() == m_browserName.ToUpper())
				{
					m_browserName = m_appName;
				}
			}
		}

		if ((index = m_fullVersion.IndexOf(";")) != -1)
		{
			m_fullVersion = m_fullVersion.Substring(0, index);
		}

		if ((index = m_fullVersion.IndexOf(" ")) != -1)
		{
			m_fullVersion = m_fullVersion.Substring(0, index);
		}

		// "2.5" yields 2. A non-numeric prefix makes TryParse leave 0. A version with no '.' makes
		// Substring throw, and the caller's catch switches to "unknown".
		int.TryParse(m_fullVersion.Substring(0, m_fullVersion.IndexOf('.')), out m_majorVersion);
	}

	/// <summary>
	/// Reached by name from the page's SendMessage, so it can stay private.
	/// </summary>
	private void SetAppVersion(string p_appVersion)
	{
		m_fullVersion = p_appVersion;
	}

	private void SetUserAgent(string p_userAgent)
	{
		m_userAgent = p_userAgent;
	}

	private void SetBrowserName(string p_appName)
	{
		m_appName = p_appName;
	}

	public override string ToString()
	{
        return string.Format("[BrowserInformation: BrowserName={0}, FullVersion={1}, MajorVersion={2}, AppName={3}, UserAgent={4}]", BrowserName, FullVersion, MajorVersion, AppName, UserAgent);
	}
}
