// The host program: plays the game engine's part for the client (its scenes, the frames, a player's clicks), with the
// stand-ins of the game server, the platform web service, the chat server and the hosting page on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Branevia.Integration.Rumble;
using GameServer;
using Platform;
using UnityEngine;
using WebPage;

/// <summary>
/// Starts the stand-in servers and the page, registers the scenes, loads 0_loading and steps frames; from there the
/// client's own code runs: loading, launch data, localization, menu, login, data syncs, home screen, Play,
/// matchmaking, the room, the map up to the spawn screen, the match end, the end-game screens and back to the menu.
/// The host only does what a player would do (it clicks the scene's buttons and types) and has the game server end the
/// match. Exits 0 when every step arrived within its frame budget, 1 with a message when one did not.
/// </summary>
public static class Program
{
	private const string PLAYER = "p1";

	public static int Main()
	{
		string l_data = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "src", "Data"));
		Host.DataPath = "file://" + l_data.Replace('\\', '/') + "/player";
		Host.ResourcesFolder = Path.Combine(l_data, "Resources");
		Host.PrefsFolder = Path.Combine(Path.GetTempPath(), "example-prefs-" + Guid.NewGuid().ToString("N"));

		EsGameServer l_gameServer = new EsGameServer();
		l_gameServer.Start("127.0.0.1", 0);
		PlatformServer l_platform = new PlatformServer();
		l_platform.Start(FreePort());
		LaunchSettings l_launch = new LaunchSettings
		{
			PlayerGukey = PLAYER,
			PlayerAccessToken = "token-" + PLAYER,
			Channel = "example",
			PlatformUrl = l_platform.Url,
			TelemetryUrl = l_platform.Url,
			AssetPath = "file://" + l_data.Replace('\\', '/') + "/assets",
			RequestId = "example-1",
			CurrentLocale = "en_US",
			AvailableLocales = new Dictionary<string, string> { { "en_US", "English" } },
			CurrentRegion = "local",
			AvailableRegions = new Dictionary<string, string> { { "local", "Local" } },
			GameServerHost = l_gameServer.Host,
			GameServerPort = l_gameServer.Port,
			ChatEnabled = true,
			ChatHost = "127.0.0.1",
			ChatResource = "chat.local",
			ChatUsername = PLAYER,
			ChatPassword = "chat-secret",
			InviteFriendsEnabled = true,
			PaywallEnabled = true
		};
		jabber.server.ChatServers.Register(l_launch.ChatResource, new StandIn.Chat.ChatServer(l_launch.ChatPassword));
		new HostingPage(l_launch).Attach();
		Scenes.Register(l_gameServer);

		try
		{
			Step("loading 0_loading", () => Application.LoadLevel("0_loading"), () => LoadingController.Instance != null, 1);
			Step("waiting for the launch data from the page", null, () => PlatformCanvas.Instance.RAPI != null, 300);
			Step("waiting for the language file", null, () => NGUILocalization.instance.currentLanguage == l_launch.CurrentLocale, 300);
			Step("waiting for the menu (1_menu, UIWork)", null, () => Application.loadedLevelName == "1_menu" && Find<MainMenuScreenController>() != null, 600);
			Step("waiting for the connection to the game server", null, () => NetworkManager.networkManager.serverController.isConnected, 300);
			Step("waiting for the login and its data syncs", null, () => NetworkManager.networkManager.serverController.LoginController.Complete, 300);
			Step("waiting for the home screen", null, Visible<MainMenuScreenView>, 300);
			Step("waiting for the chat to sign in", null, () => XmppController.Instance.IsOnline, 600);
			Step("pressing Play", () => Click<MainMenuScreenView>("play_button"), Visible<PlayerAliasView>, 30);
			Step("typing a nickname and pressing Continue", () =>
			{
				Find<PlayerAliasView>().transform.Find("m_inputField").GetComponent<UIInput>().text = "Example";
				Click<PlayerAliasView>("m_continueButton");
			}, Visible<MatchmakingModal>, 300);
			Step("waiting for matchmaking and the game room", null, () => NetworkManager.networkManager.roomController.IsConnectedToRoom, 300);
			Step("waiting for the map", null, () => GameController.gameController != null && GameController.gameController.gameMode != null, 900);
			Step("waiting for the first match's intro (the loading screen gone)", null, Visible<FirstMatchView>, 300);
			Step("pressing Continue on the intro", () => Click<FirstMatchView>("continue"), Visible<SpawnView>, 30);
			Console.WriteLine("[host] the spawn screen shows; spawning is left undone (see the README)");
			Step("having the game server end the match", () => l_gameServer.EndGame(NetworkManager.networkManager.roomController.RoomId), () => Application.loadedLevelName == "3_end_game" && Find<MenuMatchResultsController>() != null, 900);
			Step("waiting for the scoreboard to take a click", null, () => Find<EndGameScoreBoardView>().transform.Find("m_clickToContinueCollider").GetComponent<Collider>().enabled, 300);
			Step("clicking the scoreboard to continue", () => Click<EndGameScoreBoardView>("m_clickToContinueCollider"), Visible<FinishFirstMatchView>, 30);
			Step("pressing Continue on the first match's end", () => Click<FinishFirstMatchView>("continue"), Visible<EndGameRewardsView>, 30);
			Step("pressing Quit on the post-match menu", () => Click<MenuMatchResultsView>("quit"), () => Application.loadedLevelName == "1_menu" && Visible<MainMenuScreenView>(), 900);
			Console.WriteLine("[host] back in the menu: the run arrived at every step");
			return 0;
		}
		catch (Exception l_exception) when (l_exception is TimeoutException || l_exception is InvalidOperationException)
		{
			Console.Error.WriteLine("[host] " + l_exception.Message);
			return 1;
		}
		finally
		{
			l_gameServer.Stop();
			l_platform.Stop();
			if (Directory.Exists(Host.PrefsFolder))
			{
				Directory.Delete(Host.PrefsFolder, true);
			}
		}
	}

	/// <summary>Does what the step's player does (if anything), then steps frames until its result shows.</summary>
	private static void Step(string p_name, Action p_press, Func<bool> p_arrived, int p_frames)
	{
		Console.WriteLine("[host] step: " + p_name);
		if (p_press != null)
		{
			p_press();
		}
		if (!Host.StepUntil(p_arrived, p_frames))
		{
			throw new TimeoutException("step \"" + p_name + "\" did not arrive within " + p_frames + " frames");
		}
	}

	/// <summary>
	/// A player's click on the button at the path under the shown view of that type, as the UI toolkit passes a click
	/// on: only to a shown button taking clicks (its collider, if any, enabled; a UIButtonMultiTarget, if any, enabled),
	/// sent OnClick (so its UIButtonMessage and UIButtonPlayAnimation both run). Throws InvalidOperationException if the
	/// button can't be clicked.
	/// </summary>
	private static void Click<T>(string p_path) where T : Component
	{
		Transform l_button = Find<T>() == null ? null : Find<T>().transform.Find(p_path);
		Collider l_collider = l_button == null ? null : l_button.GetComponent<Collider>();
		UIButtonMultiTarget l_target = l_button == null ? null : l_button.GetComponent<UIButtonMultiTarget>();
		if (l_button == null || !l_button.gameObject.activeInHierarchy || (l_collider != null && !l_collider.enabled) || (l_target != null && !l_target.isEnabled))
		{
			throw new InvalidOperationException("the button " + typeof(T).Name + "/" + p_path + " is not there to click");
		}
		l_button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The scene's active component of that type (a view the player sees, a controller of the screens).</summary>
	private static T Find<T>() where T : Component
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	/// <summary>Whether a view of that type shows.</summary>
	private static bool Visible<T>() where T : BallisticScreen
	{
		T l_view = Find<T>();
		return l_view != null && l_view.IsVisible;
	}

	/// <summary>This file's path when it was compiled (example/ of the repository).</summary>
	private static string SourceFile([CallerFilePath] string p_path = "")
	{
		return p_path;
	}

	private static int FreePort()
	{
		TcpListener l_listener = new TcpListener(IPAddress.Loopback, 0);
		l_listener.Start();
		int l_port = ((IPEndPoint)l_listener.LocalEndpoint).Port;
		l_listener.Stop();
		return l_port;
	}
}
