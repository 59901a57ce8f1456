/*
 * Opens a URL from the hosting web page by evaluating a window.open call through Unity's
 * ExternalEval, escaping the URL for a single-quoted script string first.
 */
using UnityEngine;

namespace Branevia.Unity.Web.Browser
{

	public class BrowserWrapper
	{
		public enum WindowTarget
		{
			None,
			Blank,
			Self,
			Parent,
			Top
		}

		public static void OpenWindow(string p_url)
		{
			OpenWindow(p_url, WindowTarget.None);
		}
		
		public static void OpenWindow(string p_url, WindowTarget p_target)
		{
			string url = EscapeForScript(p_url);
			if (p_target == WindowTarget.None)
			{
				Application.ExternalEval("window.open('" + url + "')");
			}
			else
			{
				// The target becomes the lowercased enum name with a leading underscore, e.g.
				// Blank gives '_blank'.
				Application.ExternalEval("window.open('" + url + "','_" + p_target.ToString().ToLower() + "')");
			}
		}

		private static string EscapeForScript(string p_text)
		{
			if (p_text == null)
			{
				return string.Empty;
			}
			return p_text.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
		}
	}
}
