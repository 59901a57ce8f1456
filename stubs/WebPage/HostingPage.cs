// Stand-in for the hosting web page: the page around the game, answering its ExternalCall/ExternalEval calls
// (launch data, browser navigator values) through the engine stand-in's Host handlers, and recording its calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;

namespace WebPage
{
	/// <summary>
	/// One call the game made to the page: the function (or "window.open") and its arguments as text.
	/// </summary>
	public class PageCall
	{
		public PageCall(string p_function, string[] p_arguments)
		{
			Function = p_function;
			Arguments = p_arguments;
		}

		public string Function { get; private set; }
		public string[] Arguments { get; private set; }
	}

	/// <summary>
	/// The hosting page. Attach makes it the page the game's Application.ExternalCall/ExternalEval reach. It
	/// answers requestRumbleUser(objectName, methodName) with the launch data, and the navigator queries
	/// (GetUnity().SendMessage(objectName, methodName, navigator.appVersion/userAgent/appName)) with its
	/// navigator values, the way a browser does: GameObject.Find(objectName).SendMessage(methodName, text). Every
	/// ExternalCall (RG.openPaywall, refreshBrowser, gameSessionStarted, RG.social.openInviteFriends,
	/// RAPI.setLocale, requestRumbleUser ...) and every window.open is recorded in Calls. The paywall is a billing
	/// stand-in: opening it is recorded and nothing is ever paid or credited.
	/// </summary>
	public class HostingPage
	{
		private const string APP_NAME = "Netscape";
		private const string APP_VERSION = "5.0 (stand-in hosting page)";
		private const string USER_AGENT = "Mozilla/5.0 (stand-in hosting page) StandInPage/1.0";

		private static readonly Regex m_sendMessageScript = new Regex(@"^GetUnity\(\)\.SendMessage\('([^']*)',\s*'([^']*)',\s*navigator\.(\w+)\);?$");
		private static readonly Regex m_windowOpenScript = new Regex(@"^window\.open\('((?:[^'\\]|\\.)*)'(?:,'((?:[^'\\]|\\.)*)')?\)$");

		private LaunchSettings m_settings;
		private List<PageCall> m_calls = new List<PageCall>();

		/// <summary>
		/// The page hands out launch data from p_settings as they are when asked.
		/// </summary>
		public HostingPage(LaunchSettings p_settings)
		{
			m_settings = p_settings;
		}

		/// <summary>
		/// The game's calls to the page so far, oldest first.
		/// </summary>
		public List<PageCall> Calls
		{
			get { return m_calls; }
		}

		/// <summary>
		/// Makes this the page the game calls (Host.ExternalCall/ExternalEval); Host.Reset detaches it.
		/// </summary>
		public void Attach()
		{
			Host.ExternalCall = OnExternalCall;
			Host.ExternalEval = OnExternalEval;
		}

		private void OnExternalCall(string p_function, object[] p_arguments)
		{
			string[] arguments = new string[p_arguments == null ? 0 : p_arguments.Length];
			for (int i = 0; i < arguments.Length; i++)
			{
				arguments[i] = Convert.ToString(p_arguments[i], CultureInfo.InvariantCulture);
			}
			m_calls.Add(new PageCall(p_function, arguments));

			if (p_function == "requestRumbleUser" && arguments.Length >= 2)
			{
				Reply(arguments[0], arguments[1], LaunchData());
			}
		}

		private void OnExternalEval(string p_script)
		{
			string script = p_script.Trim();

			Match query = m_sendMessageScript.Match(script);
			if (query.Success)
			{
				string value = NavigatorValue(query.Groups[3].Value);
				if (value == null)
				{
					Debug.LogWarning("Hosting page: navigator." + query.Groups[3].Value + " is not known.");
					return;
				}
				Reply(query.Groups[1].Value, query.Groups[2].Value, value);
				return;
			}

			Match open = m_windowOpenScript.Match(script);
			if (open.Success)
			{
				string[] arguments = open.Groups[2].Success ?
					new string[] { Unescape(open.Groups[1].Value), Unescape(open.Groups[2].Value) } :
					new string[] { Unescape(open.Groups[1].Value) };
				m_calls.Add(new PageCall("window.open", arguments));
				return;
			}

			Debug.LogWarning("Hosting page: cannot run script " + script);
		}

		/// <summary>
		/// What a browser's SendMessage into the game does.
		/// </summary>
		private static void Reply(string p_objectName, string p_methodName, string p_value)
		{
			GameObject target = GameObject.Find(p_objectName);
			if (target == null)
			{
				Debug.LogWarning("Hosting page: SendMessage to " + p_objectName + ", which does not exist.");
				return;
			}
			target.SendMessage(p_methodName, p_value);
		}

		private static string NavigatorValue(string p_property)
		{
			switch (p_property)
			{
			case "appName":
				return APP_NAME;
			case "appVersion":
				return APP_VERSION;
			case "userAgent":
				return USER_AGENT;
			default:
				return null;
			}
		}

		/// <summary>
		/// Undoes the escaping of a single-quoted script string (\\, \', \r, \n).
		/// </summary>
		private static string Unescape(string p_text)
		{
			return Regex.Replace(p_text, @"\\(.)", m => m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value);
		}

		/// <summary>
		/// {"rapi": {...}} with every key the game reads.
		/// </summary>
		private string LaunchData()
		{
			JsonObject rapi = new JsonObject
			{
				// general
				["channel"] = m_settings.Channel,
				["gameGukey"] = "",
				["assetPath"] = m_settings.AssetPath,
				["paywallHost"] = "",
				["platformUrl"] = m_settings.PlatformUrl,
				["telemetryUrl"] = m_settings.TelemetryUrl,
				["requestId"] = m_settings.RequestId,
				// localization
				["country"] = "",
				["currentLocale"] = m_settings.CurrentLocale,
				["currentRegion"] = m_settings.CurrentRegion,
				["availableLocales"] = ToJson(m_settings.AvailableLocales),
				["availableRegions"] = ToJson(m_settings.AvailableRegions),
				// player
				["playerGukey"] = m_settings.PlayerGukey,
				["playerAccessToken"] = m_settings.PlayerAccessToken,
				["playerSampleBracket"] = 0,
				// game server
				["gameServerGroup"] = "",
				["gameServerHost"] = m_settings.GameServerHost,
				["gameServerPort"] = m_settings.GameServerPort,
				["gameClientUrl"] = "",
				// chat
				["chatEnabled"] = m_settings.ChatEnabled,
				["chatHost"] = m_settings.ChatHost,
				["chatResource"] = m_settings.ChatResource,
				["chatUsername"] = m_settings.ChatUsername,
				["chatPassword"] = m_settings.ChatPassword,
				// social network app
				["facebookAppId"] = "",
				["facebookNamespace"] = "",
				// feature flags
				["inviteFriendsEnabled"] = m_settings.InviteFriendsEnabled,
				["paywallEnabled"] = m_settings.PaywallEnabled,
				["friends_v2_enabled"] = m_settings.FriendsV2Enabled
			};
			return new JsonObject { ["rapi"] = rapi }.ToJsonString();
		}

		private static JsonObject ToJson(Dictionary<string, string> p_values)
		{
			JsonObject json = new JsonObject();
			foreach (KeyValuePair<string, string> entry in p_values)
			{
				json[entry.Key] = entry.Value;
			}
			return json;
		}
	}
}
