using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;
using WebPage;
using Xunit;

/// <summary>
/// Login and session: the menu's login, the login steps and the data syncs, the session start and the home screen,
/// the ban and suspension gate, the clock and the ping, the connection errors, the ping limit and a server switch.
/// The client runs from its first scene (BootSession, Scenes), or from the
/// menu (MenuSession), or as its network core alone (GameServerSession), with the stand-in page, platform and game
/// server.
/// </summary>
public class SessionJobsTests
{
	#region Connect and authenticate

	[Fact]
	public void TwoSecondsAfterTheMenuStartsTheClientConnectsAndLogsInAsThePlatformPlayerWithItsTokenDeviceAndBootTime()
	{
		using (BootSession l_session = new BootSession())
		{
			Application.LoadLevel("0_loading");
			Assert.True(Host.StepUntil(() => QCApplication.Instance.MainMenu != null, 300));
			NetworkGameServerController l_server = NetworkManager.networkManager.serverController;
			bool l_connected = false;
			l_server.onConnectedToServer += p_evt => l_connected = p_evt.Successful;
			Host.Step();
			int l_menuStart = (int)Time.realtimeSinceStartup;

			Assert.False(Host.StepUntil(() => l_server.isConnected, 58));
			Assert.True(Host.StepUntil(() => l_connected, 10));

			Assert.Equal(l_session.LaunchData.GameServer.GameServerHost, l_server.CurrentServerAddress);
			Assert.Equal(l_session.LaunchData.GameServer.GameServerPort, l_server.CurrentServerPort);
			EsObject l_login = Assert.Single(l_session.Server.PluginRequests, p_request => p_request.PluginName == "LoginPlugin").Parameters;
			Assert.Equal(PlatformLaunch.PlayerGukey, l_login.getString("a"));
			Assert.Equal(PlatformLaunch.AccessToken, l_login.getString("c"));
			Assert.Equal("standin", l_login.getString("b"));
			Assert.Equal("StandInPage", l_login.getEsObject("n").getString("f"));
			Assert.Equal(l_menuStart, l_login.getEsObject("m").getInteger("a"));
			Assert.Equal(-1, l_login.getEsObject("m").getInteger("b"));
			Assert.True(l_login.getEsObject("m").getInteger("c") > 0);
		}
	}

	[Fact]
	public void WithTheServersPlacesTakenALoginWaitsInTheQueueShowingItsPlaceAndGoesOnWhenAPlayerLeaves()
	{
		NewPage();
		using (BootSession l_session = new BootSession())
		{
			// One place, taken by another player.
			l_session.Server.MaxPlayers = 1;
			OtherPlayer l_first = new OtherPlayer(l_session.Server, "p2");
			Application.LoadLevel("0_loading");
			Transform l_root = GameObject.Find("UI_GameLoad").transform;
			UILabel l_place = l_root.Find(BallisticUI.ViewPath.GameLoadingView + "/m_queueLabel").GetComponent<UILabel>();
			LoginScreenView l_login = l_root.Find(BallisticUI.ViewPath.LoginView).GetComponent<LoginScreenView>();

			// The login screen shows while the loading screen tells the first place in the queue; no step of the login.
			Assert.True(Host.StepUntil(() => l_place.text == "1", 300), "no place in the queue");
			using (ErrorLog l_errors = new ErrorLog())
			{
				Host.Step(30);
				Assert.True(l_login.gameObject.activeSelf);
				Assert.Equal("1", l_place.text);
				Assert.DoesNotContain(l_session.Server.PluginRequests, p_request => p_request.PluginName == "U");

				l_first.Leave();
				Assert.True(Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.UI.MainMenu != null && QCApplication.Instance.UI.MainMenu.IsVisible, 600), "no home screen");
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Login steps and initial data sync

	[Fact]
	public void AfterTheLoginPluginTheGameItemsSettingsConfigItemsAndUserInfoSyncInOrderAndTheUserUpdateCompletesTheLogin()
	{
		using (BootSession l_session = new BootSession())
		{
			Application.LoadLevel("0_loading");
			Assert.True(Host.StepUntil(() => QCApplication.Instance.MainMenu != null, 300));
			NetworkGameServerController l_server = NetworkManager.networkManager.serverController;
			List<string> l_connected = new List<string>();
			l_server.onConnectedToServer += p_evt => l_connected.Add(UserProfile.Instance.Gukey);

			Assert.True(Host.StepUntil(() => l_connected.Count == 1, 120));
			Assert.Equal(new[] { PlatformManager.Action.GameItemSync, PlatformManager.Action.SettingsSync, PlatformManager.Action.ConfigItemSync, PlatformManager.Action.UpdateUserInfo }, PlatformActions(l_session.Server).Take(4));
			// Raised with the profile of the user info reply in place.
			Assert.Equal("g-" + PlatformLaunch.PlayerGukey, l_connected[0]);
			Assert.True(l_server.LoginController.Complete);
			Assert.Equal(l_session.Server.GameItems.Count, GameItemContainer.Instance.GetItemsOfType<com.branevia.ballistic.model.item.game.GameItem>().Count);
			Assert.Equal(l_session.Server.ConfigItems.Count, ConfigItemContainer.Instance.ConfigItems.Count);
			Assert.Equal(new[] { "corporate_park", "sunnsquare_mall" }, MapManager.Instance.MapConfiguration.Select(p_map => p_map.Scene).Take(2));

			// A later user update is no login.
			PlatformManager.Instance.UpdateUserInfo();
			Host.Step(5);
			Assert.Single(l_connected);
		}
	}

	[Fact]
	public void ALoginTheLoginPluginRefusesFailsTheConnectionClosesItAndSyncsNothing()
	{
		NewPage();
		using (BootSession l_session = new BootSession())
		{
			string l_token = UserProfile.Instance.SessionToken;
			try
			{
				// The session holds no token: the login plugin's first step refuses the login.
				UserProfile.Instance.SessionToken = null;
				Application.LoadLevel("0_loading");
				Assert.True(Host.StepUntil(() => QCApplication.Instance.MainMenu != null, 300));
				NetworkGameServerController l_server = NetworkManager.networkManager.serverController;
				int l_failures = 0;
				bool l_connected = false;
				l_server.onConnectionFailed += p_evt => l_failures++;
				l_server.onConnectedToServer += p_evt => l_connected = true;
				ErrorHandlingModal l_popup = View<ErrorHandlingModal>(BallisticModal.ModalPath.ErrorHandling);

				Assert.True(Host.StepUntil(() => l_failures == 1, 90));
				Assert.Single(l_session.Server.PluginRequests, p_request => p_request.PluginName == "LoginPlugin");
				Assert.False(l_server.isConnected);
				Assert.False(l_server.LoginController.Complete);
				Host.Step(30);
				Assert.False(l_connected);
				Assert.Empty(PlatformActions(l_session.Server));
				Assert.True(l_popup.IsVisible);
				Assert.Equal("Connection failed", Label(l_popup, "m_title"));

				// The connection is closed: the server's one place is free, so another player's login goes through.
				l_session.Server.MaxPlayers = 1;
				OtherPlayer l_other = new OtherPlayer(l_session.Server, "p2");
				Assert.True(Host.StepUntil(() => l_other.Messages.Any(p_message => p_message.PluginName == "LoginPlugin" && EsObjectToLoginEventMapper.buildLoginEvent(p_message.Parameters) is LoginResultEvent l_result && l_result.Status), 30));
			}
			finally
			{
				UserProfile.Instance.SessionToken = l_token;
			}
		}
	}

	#endregion

	#region Session start and home routing

	[Fact]
	public void OnceConnectedTheOnboardingIsLoadedTheHomeScreenShowsTheSessionStartsAndThePageIsTold()
	{
		NewPage();
		int l_sessionsStarted = PlatformLaunch.Page == null ? 0 : PageCalls("gameSessionStarted").Count;
		using (MenuSession l_session = MenuSession.LogIn())
		{
			Assert.True(QCApplication.Instance.UI.MainMenu.IsVisible);
			// A fresh profile starts the onboarding at its first step, kept in the server prefs.
			Assert.Equal("{\"CurrentStep\":1,\"CustomSteps\":[]}", l_session.ServerPrefs()["obd_v1"]);
			Assert.Equal(1, l_session.PlatformRequestCount(PlatformManager.Action.SessionStart));
			Assert.Equal(l_sessionsStarted + 1, PageCalls("gameSessionStarted").Count);
			Assert.Equal(new[] { "true" }, PageCalls("gameSessionStarted").Last().Arguments);
			// The friends: the platform's friend list reaches the chat's friends through the listeners attached on login.
			Assert.True(Host.StepUntil(() => XmppController.Instance.GetFriends().ContainsKey("p2"), 300));
		}
	}

	[Fact]
	public void AReturningPlayersOnboardingStepIsLoadedFromTheServerPrefsAndThePageToldItIsNoFirstLogin()
	{
		EsGameServer l_server = new EsGameServer();
		NewPage();
		using (BootSession l_first = new BootSession(false))
		{
			l_server.Start(l_first.LaunchData.GameServer.GameServerHost, l_first.LaunchData.GameServer.GameServerPort);
			try
			{
				Assert.True(l_first.BootToHome());
				QCApplication.Instance.OnBoarding.NotifyNicknameSet();
			}
			finally
			{
				l_server.Stop();
			}
		}

		// The page is loaded again: a new run of the client, whose player the server knows.
		NewPage();
		using (BootSession l_second = new BootSession(false))
		{
			l_server.Start(l_second.LaunchData.GameServer.GameServerHost, l_second.LaunchData.GameServer.GameServerPort);
			try
			{
				Assert.True(l_second.BootToHome());
				Assert.True(QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.NicknameSet));
				Assert.False(QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.CompletedFirstMatch));
				Assert.Equal(new[] { "false" }, PageCalls("gameSessionStarted").Last().Arguments);
			}
			finally
			{
				l_server.Stop();
			}
		}
	}

	#endregion

	#region Ban and suspension gate

	[Fact]
	public void TheGateIsOffSoABannedPlayerGetsTheHomeScreenButTheBanCheckShowsTheBanPopup()
	{
		using (BootSession l_session = new BootSession())
		{
			l_session.Server.NewPlayerProfile.setEsObject("n", Flagging("b", AccountFlag(ServerNow(), 0)));
			Assert.True(l_session.BootToHome());
			Assert.False(UserProfile.Instance.CanPlay());
			SuspensionModal l_popup = View<SuspensionModal>(BallisticModal.ModalPath.SuspensionModal);
			Assert.False(l_popup.IsVisible);

			QCApplication.Instance.MainMenu.SendMessage("CheckBanStatus");
			Host.Step();

			Assert.True(l_popup.IsVisible);
			Assert.Equal("banned_account_title", l_popup.transform.Find("m_titleLocalization").GetComponent<UILocalize>().key);
			Assert.Equal("Your account has been banned.", l_popup.transform.Find("m_description").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void TheSuspensionCheckShowsTheTimeLeftAndThePageIsRefreshedOnceTheSuspensionIsOver()
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			UIMenuController l_menu = QCApplication.Instance.MainMenu;
			SuspensionModal l_popup = View<SuspensionModal>(BallisticModal.ModalPath.SuspensionModal);
			// The server suspends the player for a day from now.
			UpdateFlagging(l_session, Flagging("a", AccountFlag(ServerNow(), 1)));

			l_menu.SendMessage("CheckSuspendStatus");
			Host.Step();
			Assert.True(l_popup.IsVisible);
			Assert.Equal("suspended_account_title", l_popup.transform.Find("m_titleLocalization").GetComponent<UILocalize>().key);
			Assert.Equal("Your account is suspended for 1 day.", l_popup.transform.Find("m_description").GetComponent<UILabel>().text);

			// The page is refreshed only once the suspension is over.
			int l_refreshes = PageCalls("refreshBrowser").Count;
			// The gate's refresh, as the home screen starts it for a suspended player when the gate is on.
			l_menu.StartCoroutine((IEnumerator)typeof(UIMenuController).GetMethod("RefreshSuspensionPage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(l_menu, null));
			Host.Step(90);
			Assert.Equal(l_refreshes, PageCalls("refreshBrowser").Count);
			UpdateFlagging(l_session, Flagging("a", AccountFlag(ServerNow() - 2 * 86400000L, 1)));
			Assert.True(Host.StepUntil(() => PageCalls("refreshBrowser").Count == l_refreshes + 1, 60));
			Assert.Equal(new[] { "local" }, PageCalls("refreshBrowser").Last().Arguments);
		}
	}

	/// <summary>The profile's flagging ("n") with a suspension ("a") or ban ("b").</summary>
	private static EsObject Flagging(string p_kind, EsObject p_flag)
	{
		EsObject l_flagging = new EsObject();
		l_flagging.setEsObject(p_kind, p_flag);
		return l_flagging;
	}

	/// <summary>An active suspension or ban from the date (ms since 1970) for so many days.</summary>
	private static EsObject AccountFlag(long p_from, int p_days)
	{
		EsObject l_flag = new EsObject();
		l_flag.setBoolean("a", true);
		l_flag.setInteger("b", 1);
		l_flag.setString("c", "cheating");
		l_flag.setLong("d", p_from);
		l_flag.setInteger("e", p_days);
		l_flag.setString("u", "Days");
		return l_flag;
	}

	/// <summary>The server sets the player's flagging and the client's profile is updated.</summary>
	private static void UpdateFlagging(BootSession p_session, EsObject p_flagging)
	{
		p_session.Server.PlayerProfile(PlatformLaunch.PlayerGukey).setEsObject("n", p_flagging);
		PlatformManager.Instance.UpdateUserInfo();
		Host.Step(3);
	}

	#endregion

	#region Clock sync and ping

	[Fact]
	public void OnceLockedAndThenEveryMinuteTheClockReportsItsPingToTheTimePluginAndTheGameRoomAndSyncsAgain()
	{
		// The server takes 2 ms to answer a time request: each answer is a sample (the ping is measured in whole
		// milliseconds of the machine's clock, and a sample of 0 ms is dropped).
		using (GameServerSession l_session = GameServerSession.LogIn(p_server => p_server.ClockLatency = 2))
		{
			NetworkClock l_clock = l_session.Network.clock;
			// Ten time requests lock the clock; the ping it locked on is reported at once and a new sync begins.
			Assert.True(Host.StepUntil(() => PingReports(l_session.Server, "NT").Count == 1, 30));
			Assert.Equal(11, TimeRequests(l_session.Server));
			Assert.True(l_clock.Ping >= 2f);
			Assert.Equal(l_clock.Ping, PingReports(l_session.Server, "NT")[0].getFloat("2"));

			l_session.Network.serverController.RequestGame(GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch, 0);
			Assert.True(l_session.Await(() => l_session.Network.roomController.IsConnectedToRoom));
			Host.Step(30);
			Assert.True(l_clock.LockedInServerTime);
			int l_timeRequests = TimeRequests(l_session.Server);
			Assert.Empty(PingReports(l_session.Server, "T"));

			// A minute later: the ping goes to the game room's plugin (action 23) and to the time plugin, and the clock
			// syncs again.
			Assert.True(Host.StepUntil(() => PingReports(l_session.Server, "T").Count == 1, 70, 1f));
			EsObject l_roomReport = PingReports(l_session.Server, "T")[0];
			Assert.Equal(23, l_roomReport.getByte("a"));
			Assert.Equal(PingReports(l_session.Server, "NT")[1].getFloat("2"), l_roomReport.getFloat("p"));
			Assert.Equal(l_clock.Ping, l_roomReport.getFloat("p"));
			Assert.True(Host.StepUntil(() => l_clock.LockedInServerTime, 30));
			Assert.Equal(l_timeRequests + 10, TimeRequests(l_session.Server));

			// The statistics count the frames: thirty a second.
			Host.Step(30);
			Assert.Equal(30f, NetworkStats.Instance.FPS, 0);
		}
	}

	/// <summary>The time requests ("NT" without parameters) the server received.</summary>
	private static int TimeRequests(EsGameServer p_server)
	{
		return p_server.PluginRequests.Count(p_request => p_request.PluginName == "NT" && !p_request.Parameters.variableExists("2"));
	}

	/// <summary>
	/// The ping reports the server received: to the time plugin ("NT", ping under "2") or to the game room's plugin
	/// (p_plugin "T", ping event: action 23 under "a").
	/// </summary>
	private static List<EsObject> PingReports(EsGameServer p_server, string p_plugin)
	{
		return p_server.PluginRequests.Where(p_request => p_request.PluginName == p_plugin && (p_plugin == "NT" ? p_request.Parameters.variableExists("2") : p_request.Parameters.getByte("a") == (byte)NetworkGameAction.UPDATE_PING)).Select(p_request => p_request.Parameters).ToList();
	}

	#endregion

	#region Connection errors, ping limit, server switch

	[Fact]
	public void WhereNoGameServerAnswersTheMenuShowsTheConnectionFailedPopupWhoseContinueRefreshesThePage()
	{
		NewPage();
		using (BootSession l_session = new BootSession(false))
		{
			Application.LoadLevel("0_loading");
			Assert.True(Host.StepUntil(() => QCApplication.Instance.MainMenu != null, 300));
			ErrorHandlingModal l_popup = View<ErrorHandlingModal>(BallisticModal.ModalPath.ErrorHandling);

			Assert.True(Host.StepUntil(() => l_popup.IsVisible, 90));
			Assert.Equal("Connection failed", Label(l_popup, "m_title"));
			Assert.Equal("The game server cannot be reached. Please refresh the page and try again in a few minutes.", Label(l_popup, "m_description"));

			int l_refreshes = PageCalls("refreshBrowser").Count;
			Player.Click(l_popup, "m_continueButton");
			Assert.Equal(l_refreshes + 1, PageCalls("refreshBrowser").Count);
			Assert.Equal(new[] { "local" }, PageCalls("refreshBrowser").Last().Arguments);
		}
	}

	[Fact]
	public void AfterAnIdleKickTheInactivePopupShowsAndContinueGoesBackToTheMenuWithTheProfileReloaded()
	{
		NewPage();
		using (BootSession l_session = new BootSession())
		{
			MatchmakingScene.LobbyPlayer(l_session.Server);
			Assert.True(l_session.BootToHome());
			MatchmakingScene.PlayFromTheLobby();
			Assert.True(Host.StepUntil(() => Application.loadedLevelName == BootSession.MAP && QCApplication.Instance.AFK != null, 900));
			ErrorHandlingModal l_popup = View<ErrorHandlingModal>(BallisticModal.ModalPath.InactiveUser);

			// No key pressed for the general settings' AFK time (120 s): the player is taken out of the room.
			Assert.True(Host.StepUntil(() => l_popup.IsVisible, 130, 1f));
			Assert.True(Time.time >= 120f);
			Assert.False(NetworkManager.networkManager.roomController.IsConnectedToRoom);

			int l_profileRequests = PlatformActions(l_session.Server).Count(p_action => p_action == PlatformManager.Action.UpdateUserInfo);
			Player.Click(l_popup, "m_continueButton");
			Assert.True(Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.UI.MainMenu != null && QCApplication.Instance.UI.MainMenu.IsVisible, 600));
			Assert.Equal(l_profileRequests + 1, PlatformActions(l_session.Server).Count(p_action => p_action == PlatformManager.Action.UpdateUserInfo));
		}
	}

	[Fact]
	public void ALostConnectionShowsTheDisconnectedPopupInsteadOfTheMatchmakingButNoneWhileThePageMovesToAnotherRegion()
	{
		NewPage();
		try
		{
			using (BootSession l_session = new BootSession())
			{
				// Waiting for a second player, the server goes away.
				l_session.Server.MinimumPlayers = 2;
				MatchmakingScene.LobbyPlayer(l_session.Server);
				Assert.True(l_session.BootToHome());
				MatchmakingScene.PlayFromTheLobby();
				MatchmakingModal l_matchmaking = View<MatchmakingModal>(BallisticModal.ModalPath.MatchmakingView);
				Assert.True(Host.StepUntil(() => l_session.Server.PluginRequests.Any(p_request => p_request.PluginName == "BNC"), 300));
				ErrorHandlingModal l_popup = View<ErrorHandlingModal>(BallisticModal.ModalPath.ErrorHandling);
				Assert.True(l_matchmaking.IsVisible);

				l_session.Server.Stop();
				Assert.True(Host.StepUntil(() => l_popup.IsVisible, 30));
				Assert.Equal("Disconnected", Label(l_popup, "m_title"));
				Assert.False(l_matchmaking.IsVisible);
				Assert.False(NetworkManager.networkManager.serverController.isConnected);
				int l_refreshes = PageCalls("refreshBrowser").Count;
				Player.Click(l_popup, "m_continueButton");
				Assert.Equal(new[] { "local" }, PageCalls("refreshBrowser").Last().Arguments);
				Assert.Equal(l_refreshes + 1, PageCalls("refreshBrowser").Count);
			}

			NewPage();
			using (BootSession l_session = new BootSession())
			{
				Assert.True(l_session.BootToHome());
				int l_refreshes = PageCalls("refreshBrowser").Count;
				// The settings' region picker, its next entry (Europe), and the settings closed.
				Player.Click(View<UtilityBarView>(BallisticUI.ViewPath.UtilityBar), "settings_button");
				Host.Step();
				SettingsView l_settings = View<SettingsView>(BallisticUI.ViewPath.SettingsView);
				Player.Click(MenuSession.Field<ScrollablePanel>(l_settings, "m_regionSelectionPanel"), "m_rightButton");
				Player.Click(l_settings, "close");
				Assert.True(Host.StepUntil(() => PageCalls("refreshBrowser").Count == l_refreshes + 1, 30));
				ErrorHandlingModal l_popup = View<ErrorHandlingModal>(BallisticModal.ModalPath.ErrorHandling);

				l_session.Server.Stop();
				Host.Step(5);
				Assert.False(NetworkManager.networkManager.serverController.isConnected);
				Assert.False(l_popup.IsVisible);
			}
		}
		finally
		{
			NewPage();
		}
	}

	[Fact]
	public void OverThePingLimitTheHighLatencyPopupListsTheRegionsAndContinueMovesThePageToThePickedOne()
	{
		NewPage();
		try
		{
			using (MatchmakingScene.OwnInventory())
			using (MenuSession l_session = MenuSession.LogIn(p_server => { MatchmakingScene.LobbyPlayer(p_server); MatchmakingScene.PingLimit(20)(p_server); }))
			using (ErrorLog l_errors = new ErrorLog())
			{
				ErrorHandlingModal l_popup = l_session.View<ErrorHandlingModal>(BallisticModal.ModalPath.PingTooHigh);
				RegionSelectionPanel l_regions = MenuSession.Field<RegionSelectionPanel>(l_popup, "m_regionSelectionPanel");
				// The server answers time requests 30 ms late: the ping, measured around them, is over the limit.
				l_session.Server.ClockLatency = 30;
				MatchmakingScene.PlayFromTheLobby();

				Assert.True(Host.StepUntil(() => l_popup.IsVisible, 120));
				Assert.True(NetworkManager.networkManager.clock.Ping >= 30f);
				Assert.Equal(new[] { "local", "eu" }, l_regions.Container.Cast<Transform>().Select(p_entry => p_entry.name));

				// The picker's next region, then Continue: the server keeps it as the preferred region and the page is
				// loaded there.
				int l_refreshes = PageCalls("refreshBrowser").Count;
				Player.Click(l_regions, "m_rightButton");
				Player.Click(l_popup, "m_continueButton");
				Assert.False(l_popup.IsVisible);
				Assert.True(Host.StepUntil(() => PageCalls("refreshBrowser").Count == l_refreshes + 1, 30));
				Assert.Equal(new[] { "eu" }, PageCalls("refreshBrowser").Last().Arguments);
				Assert.Equal("eu", l_session.ServerProfile.getString("p"));
				l_errors.AssertNone();
			}
		}
		finally
		{
			NewPage();
		}
	}

	[Fact]
	public void ASwitchToAServerWhereNothingListensReleasesTheProfileThenEndsInTheConnectionFailedPopup()
	{
		NewPage();
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			NetworkGameServerController l_client = NetworkManager.networkManager.serverController;
			ErrorHandlingModal l_popup = View<ErrorHandlingModal>(BallisticModal.ModalPath.ErrorHandling);
			int l_disconnects = 0;
			l_client.onDisconnectedFromServer += p_evt => l_disconnects++;
			int l_port = FreePort();

			// No switch without an address and a port, nor to the server the client is on (another port or not).
			Assert.False(l_client.Connect(string.Empty, l_port));
			Assert.False(l_client.Connect("127.0.0.2", 0));
			Assert.False(l_client.Connect(l_session.Server.Host, l_port));
			Assert.False(l_client.IsChangingServer);

			Assert.True(l_client.Connect("127.0.0.2", l_port));
			Assert.True(l_client.IsChangingServer);
			// One switch at a time.
			Assert.False(l_client.Connect("127.0.0.3", l_port));

			// The server saves and releases the profile; the client leaves it, and a second later finds nothing there.
			Assert.True(Host.StepUntil(() => l_popup.IsVisible, 90));
			Assert.Equal(new[] { PlatformLaunch.PlayerGukey }, l_session.Server.ReleasedPlayers);
			Assert.Equal("Connection failed", Label(l_popup, "m_title"));
			Assert.False(l_client.isConnected);
			Assert.False(l_client.IsChangingServer);
			Assert.Equal(0, l_disconnects);
		}
	}

	[Fact]
	public void WithThePaywallDownItsPopupShowsWithTheContinueButton()
	{
		NewPage();
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			ErrorHandlingModal l_popup = View<ErrorHandlingModal>(BallisticModal.ModalPath.ErrorHandling);
			// Its Continue button is saved hidden: only the purchase and paywall errors show it.
			GameObject l_continue = l_popup.transform.Find("m_continueButton").gameObject;
			l_continue.SetActive(false);

			// What opening the paywall does when the page's launch data has it off (this run's has it on).
			QCApplication.Instance.Error.PayWallDown();

			Assert.True(l_popup.IsVisible);
			Assert.Equal("Store unavailable", Label(l_popup, "m_title"));
			Assert.Equal("Purchases cannot be made right now. Please try again later.", Label(l_popup, "m_description"));
			Assert.True(l_continue.activeSelf);
		}
	}

	/// <summary>A loopback port nothing listens on.</summary>
	private static int FreePort()
	{
		TcpListener l_listener = new TcpListener(IPAddress.Loopback, 0);
		l_listener.Start();
		int l_port = ((IPEndPoint)l_listener.LocalEndpoint).Port;
		l_listener.Stop();
		return l_port;
	}

	/// <summary>The text of the label at the path under the component's object.</summary>
	private static string Label(Component p_owner, string p_path)
	{
		return p_owner.transform.Find(p_path).GetComponent<UILabel>().text;
	}

	#endregion

	#region Helpers

	/// <summary>
	/// Takes back what the game keeps for the process and a page load starts without, left by an earlier test: the
	/// login (QCApplication attaches its listeners at once, and the friends screen starts the chat, when the player
	/// has logged in) and a region change waiting for its page reload.
	/// </summary>
	private static void NewPage()
	{
		typeof(QCApplication).GetField("userLoggedIn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(RegionController).GetProperty("IsChangingRegion").SetValue(null, false);
	}

	/// <summary>The server's time: milliseconds since 1970 (UTC).</summary>
	private static long ServerNow()
	{
		return (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
	}

	/// <summary>The component of the view or modal at the path under the current UI root.</summary>
	private static T View<T>(string p_path) where T : Component
	{
		return BallisticScreenController.Root.transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>The platform actions ("U" plugin, action under "a") the server received, in order.</summary>
	private static List<PlatformManager.Action> PlatformActions(EsGameServer p_server)
	{
		return p_server.PluginRequests.Where(p_request => p_request.PluginName == "U").Select(p_request => (PlatformManager.Action)p_request.Parameters.getByte("a")).ToList();
	}

	/// <summary>The page's calls of the function in the run.</summary>
	private static List<PageCall> PageCalls(string p_function)
	{
		return PlatformLaunch.Page.Calls.Where(p_call => p_call.Function == p_function).ToList();
	}

	#endregion
}
