using System;
using System.Collections.Generic;
using System.IO;
using Branevia.Integration.Rumble.Data;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;

/// <summary>
/// The menu as the program reaches it on a fresh profile: a BootSession (the engine reset as at a page load, the launch,
/// a game server stand-in at the launch data's address, the scenes of Scenes), then 0_loading loaded; the loader goes on
/// to the menu, UIMenuController logs in and the home screen shows. Dispose deletes the session's PlayerPrefs folder
/// and ends the BootSession.
/// </summary>
internal sealed class MenuSession : IDisposable
{
	/// <summary>The menu UI root's name.</summary>
	public const string ROOT = "UI_Menu";

	private readonly BootSession m_boot = new BootSession();

	public EsGameServer Server
	{
		get { return m_boot.Server; }
	}

	public RAPI LaunchData
	{
		get { return m_boot.LaunchData; }
	}

	/// <summary>
	/// Starts the session and steps until the login is done and the home screen shows (or fails the frame budget); the
	/// host may change the game server's data in p_adjust before the login.
	/// </summary>
	public static MenuSession LogIn(Action<EsGameServer> p_adjust = null)
	{
		MenuSession l_session = new MenuSession();
		if (p_adjust != null)
		{
			p_adjust(l_session.Server);
		}
		Application.LoadLevel("0_loading");
		if (!Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.UI.MainMenu != null && QCApplication.Instance.UI.MainMenu.IsVisible, 600))
		{
			l_session.Dispose();
			throw new TimeoutException("the home screen did not show");
		}
		return l_session;
	}

	/// <summary>The component of the object at the path under the current UI root (call-in/out objects moved away excepted).</summary>
	public T View<T>(string p_path) where T : Component
	{
		return BallisticScreenController.Root.transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>The component on the scene's blank object the engine put in a serialized field (named after the field).</summary>
	public static T Field<T>(Component p_owner, string p_field) where T : Component
	{
		return p_owner.transform.Find(p_field).GetComponent<T>();
	}

	/// <summary>The player's profile as the game server keeps it.</summary>
	public EsObject ServerProfile
	{
		get { return Server.PlayerProfile(PlatformLaunch.PlayerGukey); }
	}

	/// <summary>
	/// The player's persistent prefs as the game server keeps them (the profile's preferences "a": base64 of a count,
	/// then each key and value string).
	/// </summary>
	public Dictionary<string, string> ServerPrefs()
	{
		return ServerPrefs(Server);
	}

	/// <summary>The player's persistent prefs as the game server p_server keeps them (see ServerPrefs()).</summary>
	public static Dictionary<string, string> ServerPrefs(EsGameServer p_server)
	{
		Dictionary<string, string> l_prefs = new Dictionary<string, string>();
		string l_stored = p_server.PlayerProfile(PlatformLaunch.PlayerGukey).getEsObject("l").getString("a");
		if (string.IsNullOrEmpty(l_stored))
		{
			return l_prefs;
		}
		BinaryReader l_reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(l_stored)));
		int l_count = l_reader.ReadInt32();
		for (int i = 0; i < l_count; i++)
		{
			string l_key = l_reader.ReadString();
			l_prefs[l_key] = l_reader.ReadString();
		}
		return l_prefs;
	}

	/// <summary>The platform requests ("U" plugin) the server received with the action.</summary>
	public int PlatformRequestCount(PlatformManager.Action p_action)
	{
		int l_count = 0;
		foreach (PluginRequest l_request in Server.PluginRequests)
		{
			if (l_request.PluginName == "U" && l_request.Parameters.getByte("a") == (byte)p_action)
			{
				l_count++;
			}
		}
		return l_count;
	}

	public void Dispose()
	{
		if (Directory.Exists(Host.PrefsFolder))
		{
			Directory.Delete(Host.PrefsFolder, true);
		}
		m_boot.Dispose();
	}
}
