using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Branevia.Ballistic.Party;
using Branevia.Integration.Rumble.Data;
using com.branevia.platform;
using com.branevia.platform.socialNetwork;
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.StandIn;
using GameServer;
using UnityEngine;

/// <summary>
/// The client run from its first scene, as a page starts it: the engine reset with PlayerPrefs in a folder of the
/// session's own, the run's launch (PlatformLaunch), a game server stand-in with its data at the address the launch
/// data names, and the scenes and prefabs of Scenes registered (with the game server's maps), each load of a scene
/// recorded in Loaded; the local player's spawners are held before they place the soldier, whose spawn runs the
/// integrity check (LocalSoldier.Hold).
/// </summary>
internal sealed class BootSession : IDisposable
{
	private readonly string m_previousPrefsFolder;

	public EsGameServer Server { get; private set; }

	public RAPI LaunchData { get; private set; }

	/// <summary>The scenes loaded so far, in order.</summary>
	public List<string> Loaded { get; private set; }

	/// <summary>Starts the session; with p_gameServer false no game server answers at the launch data's address.</summary>
	public BootSession(bool p_gameServer = true)
	{
		m_previousPrefsFolder = Host.PrefsFolder;
		Host.PrefsFolder = Path.Combine(Path.GetTempPath(), "boot-session-prefs-" + Guid.NewGuid().ToString("N"));
		Host.Reset();
		ServerRegistry.Clear();
		SettingsContainer.Instance.ResetContainer();
		// A page load starts without a game being left or a new player's first match asked for (another test may have
		// left them), with no profile made anew in its login yet, and logged out.
		MatchmakingController.LeavingGame = false;
		MatchmakingController.m_onBoardingMatch = false;
		UserProfile.FirstLogin = false;
		typeof(QCApplication).GetField("userLoggedIn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// Nor does it hold what the game keeps for the process from an earlier page (another test's): the game items, the
		// player's items, persistent prefs and onboarding data.
		GameItemContainer.Instance.ResetContainer();
		Unset(typeof(PlayerItemContainer), "m_Instance");
		Unset(typeof(Singleton<PersistentPlayerPrefs>), "m_instance");
		Unset(typeof(OnBoardingController), "m_onboardingData");
		// Nor an image load left running by another test's page (it would hold the address and a connection), nor the
		// players' pictures kept by address.
		Unset(typeof(Singleton<BasicLoader>), "m_instance");
		Unset(typeof(BasicExecutor), "cache");
		Unset(typeof(Singleton<FriendImageLoader>), "m_instance");
		// Nor a party, an invitation or a party bracket.
		if (PartyServices.Instance.HasParty)
		{
			PartyServices.Instance.DroppedFromRoom();
		}
		PartyServices.Instance.Invites.Clear();
		PartyServices.Instance.Bracket = 0;
		LaunchData = PlatformLaunch.Launch();
		if (p_gameServer)
		{
			Server = new EsGameServer();
			Server.Start(LaunchData.GameServer.GameServerHost, LaunchData.GameServer.GameServerPort);
		}
		Loaded = new List<string>();
		Scenes.Register(Server);
		foreach (string l_scene in new[] { "0_loading", "2_map_loading", "1_menu", "UIWork", "GameplayAssets", "UIWork_ingame", MAP, FIRST_MATCH_MAP, "3_end_game", "UIWork_endgame" })
		{
			Host.RegisterScene(l_scene, Recorded(l_scene));
		}
		LocalSoldier.Hold();
	}

	/// <summary>The map scene whose loads are recorded (the first map of the game server's configuration).</summary>
	public const string MAP = "corporate_park";

	/// <summary>The map of a new player's first match, whose loads are recorded too.</summary>
	public const string FIRST_MATCH_MAP = "sunnsquare_mall";

	/// <summary>Loads 0_loading and steps until the home screen shows after the login.</summary>
	public bool BootToHome()
	{
		Application.LoadLevel("0_loading");
		return Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.UI.MainMenu != null && QCApplication.Instance.UI.MainMenu.IsVisible, 600);
	}

	/// <summary>
	/// Steps frames, a few milliseconds of real time apart, until the condition holds or p_milliseconds have passed;
	/// returns whether it held. The server's clock is the real one, and the client's clock takes only time samples whose
	/// round trip took a millisecond or more.
	/// </summary>
	public static bool StepForRealTime(Func<bool> p_condition, int p_milliseconds)
	{
		System.Diagnostics.Stopwatch l_watch = System.Diagnostics.Stopwatch.StartNew();
		while (!p_condition())
		{
			if (l_watch.ElapsedMilliseconds > p_milliseconds)
			{
				return false;
			}
			Host.Step();
			System.Threading.Thread.Sleep(10);
		}
		return true;
	}

	/// <summary>The user info (profile) requests the game server got, platform action 12 of plugin "U".</summary>
	public int ProfileRequests()
	{
		int l_count = 0;
		foreach (PluginRequest l_request in Server.PluginRequests)
		{
			if (l_request.PluginName == "U" && l_request.Parameters.getByte("a") == (byte)PlatformManager.Action.UpdateUserInfo)
			{
				l_count++;
			}
		}
		return l_count;
	}

	/// <summary>
	/// Stops the server and puts the PlayerPrefs folder back; what the session's page load set for the process
	/// (the browser details, a menu load while leaving a game) is taken back, as the next page load starts without it.
	/// </summary>
	public void Dispose()
	{
		if (Server != null)
		{
			Server.Stop();
		}
		Host.PrefsFolder = m_previousPrefsFolder;
		ClientTechInfo.BrowserName = null;
		ClientTechInfo.BrowserVersion = null;
		MatchmakingController.LeavingGame = false;
		MatchmakingController.m_onBoardingMatch = false;
	}

	/// <summary>Clears a static field the game keeps for the process, as a new page's process starts without it.</summary>
	private static void Unset(Type p_type, string p_field)
	{
		p_type.GetField(p_field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>The scene's builder (as Scenes registered it), recording the load first.</summary>
	private Action Recorded(string p_scene)
	{
		Action l_builder = Scenes.Builder(p_scene);
		return () =>
		{
			Loaded.Add(p_scene);
			l_builder();
		};
	}
}
