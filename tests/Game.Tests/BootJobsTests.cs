using System.Collections.Generic;
using System.Linq;
using Ballistic.Asset.Utils;
using Branevia.Asset.Utils;
using com.branevia.platform;
using UnityEngine;
using Xunit;

/// <summary>
/// Boot and loading: the client's boot in 0_loading up to the menu load, the scene flow between menu,
/// match and end of match, the loading and login progress screens and the match loading screen, run
/// from the first scene with the stand-in page, platform and game server (BootSession, Scenes).
/// </summary>
public class BootJobsTests
{
	#region Boot client and get launch data

	[Fact]
	public void LoadingGetsTheBrowserAndLaunchDataAndTheTranslationsThenLoadsTheMenu()
	{
		using (new BootSession())
		{
			Application.LoadLevel("0_loading");
			Assert.True(QCApplication.IsValidInstance);
			Assert.NotNull(QCApplication.Instance.UI.GameLoading);
			Assert.NotNull(QCApplication.Instance.UI.LoginScreen);

			Assert.True(Host.StepUntil(() => Application.loadedLevelName != "0_loading", 300));
			Assert.Equal("2_map_loading", Application.loadedLevelName);
			Assert.Equal("StandInPage", ClientTechInfo.BrowserName);
			Assert.Equal("1.0", ClientTechInfo.BrowserVersion);
			Assert.Equal("en_US", NGUILocalization.instance.currentLanguage);
			Assert.Equal("Buy", NGUILocalization.Localize("buy"));
			Assert.False(MatchmakingController.LeavingGame);
			Assert.NotNull(LoadingController.Instance);
		}
	}

	[Fact]
	public void WithoutAnAnswerFromThePageTheBrowserIsUnknownAndTheLoadingGoesOnAfterASecond()
	{
		using (new BootSession())
		{
			Host.ExternalCall = null;
			Host.ExternalEval = null;

			Application.LoadLevel("0_loading");
			Host.Step(30);
			Assert.Equal("0_loading", Application.loadedLevelName);

			Assert.True(Host.StepUntil(() => Application.loadedLevelName == "2_map_loading", 30));
			Assert.Equal("unknown", ClientTechInfo.BrowserName);
			Assert.Equal("en_US", NGUILocalization.instance.currentLanguage);
		}
	}

	#endregion

	#region Scene flow

	[Fact]
	public void TheMenuComesThroughTheMapLoadingSceneAndItsScreensAreBuiltUnderTheMenuUIRoot()
	{
		using (BootSession session = new BootSession())
		{
			Application.LoadLevel("0_loading");
			Assert.True(Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.MainMenu != null, 300));

			Assert.Equal(new[] { "0_loading", "2_map_loading", "1_menu", "UIWork" }, session.Loaded);
			Assert.Same(GameObject.Find("UI_Menu").GetComponent<UIRoot>(), BallisticScreenController.Root);
			Assert.True(QCApplication.Instance.UI.PlayerInformation.IsVisible);
			Assert.NotNull(QCApplication.Instance.UI.Modal.Matchmaking);
			Assert.NotNull(QCApplication.Instance.RentalUpdater);
			// The loading screens' root is kept across the loads, until the login closes them.
			Assert.NotNull(GameObject.Find("UI_GameLoad"));
		}
	}

	[Fact]
	public void AMatchLoadsTheMatchUIThenTheMapFromItsBundleAndBuildsTheMatchScreens()
	{
		using (BootSession session = new BootSession())
		{
			Assert.True(session.BootToHome());
			session.Loaded.Clear();

			// Play (a nickname first): the matchmaking's game, a new player's first match.
			EndOfMatchSession.PlayNow();
			Assert.True(Host.StepUntil(() => Application.loadedLevelName == BootSession.FIRST_MATCH_MAP && QCApplication.Instance.GameScreens != null, 600));

			Assert.Equal(new[] { "2_map_loading", "UIWork_ingame", BootSession.FIRST_MATCH_MAP }, session.Loaded.Where(p_scene => p_scene != "GameplayAssets"));
			string bundle = AssetLoader.GetInnerPathToAsset(BootSession.FIRST_MATCH_MAP);
			Assert.True(CacheLayer.Instance.IsBundleCachedAlready(bundle));
			Assert.False(CacheLayer.Instance.IsBundleLoadedOrBeingLoadedAlready(bundle));
			Assert.Same(GameObject.Find("UI_Game").GetComponent<UIRoot>(), BallisticScreenController.Root);
			Assert.NotNull(QCApplication.Instance.UI.Spawn);
			Assert.NotNull(QCApplication.Instance.UI.PlayerHUD);
			Assert.NotNull(QCApplication.Instance.ScoreTableUpdater);
			// The menu's screens are gone with their level.
			Assert.Null(GameObject.Find("UI_Menu"));
		}
	}

	[Fact]
	public void AtTheMatchEndTheEndScreensFollowAfterSixSecondsAndQuitThereLoadsTheMenuAfterTheProfile()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(false))
		using (ErrorLog errors = new ErrorLog())
		{
			List<string> loaded = session.Boot.Loaded;
			loaded.Clear();

			// The game server ends the match: six seconds on the map, then the end scene and its UI under their root.
			Assert.True(session.Server.EndGame(NetworkManager.networkManager.roomController.RoomId));
			Host.Step(175);
			Assert.Empty(loaded);
			Assert.True(Host.StepUntil(() => QCApplication.Instance.UI.MenuMatchResults != null, 300));
			Assert.Equal(new[] { "2_map_loading", "3_end_game", "UIWork_endgame" }, loaded);
			Assert.Same(GameObject.Find("UI_EndGame").GetComponent<UIRoot>(), BallisticScreenController.Root);
			Assert.True(QCApplication.Instance.UI.IsEndGame);

			// The end screen asked for again (a rule of the loader: the game asks once) changes nothing.
			MapLoader.Instance.LoadEndGame();
			Host.Step();
			loaded.Clear();

			// Quit on the post-match menu: back to the menu, the profile asked for first.
			int profileRequests = session.Boot.ProfileRequests();
			Player.Click(session.EndView<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults), "quit");
			Assert.True(Host.StepUntil(() => MatchmakingController.LeavingGame, 30));
			Assert.True(Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.MainMenu != null, 300));
			Assert.Equal(new[] { "2_map_loading", "1_menu", "UIWork" }, loaded);
			Assert.True(session.Boot.ProfileRequests() > profileRequests);

			// The menu asked for from the menu (a rule of the loader: the boot asks for it once) loads nothing.
			loaded.Clear();
			MapLoader.Instance.LoadMenu(false);
			Host.Step(30);
			Assert.Empty(loaded);
			errors.AssertNone();
		}
	}

	#endregion

	#region Loading and login progress UI

	[Fact]
	public void TheLoadingBarFillsWithStreamingTranslationsAndLoginStepsAndBothScreensCloseOnceConnected()
	{
		using (new BootSession())
		{
			Application.LoadLevel("0_loading");
			Transform root = GameObject.Find("UI_GameLoad").transform;
			GameLoadingView loading = root.Find(BallisticUI.ViewPath.GameLoadingView).GetComponent<GameLoadingView>();
			LoginScreenView login = root.Find(BallisticUI.ViewPath.LoginView).GetComponent<LoginScreenView>();
			Assert.False(login.gameObject.activeSelf);

			// The menu levels are there to stream (90%); once the translations are in (5%) the login screen shows.
			Assert.True(Host.StepUntil(() => login.gameObject.activeSelf, 60));
			Assert.Equal(0.95f, loading.LoadingProgress, 3);
			Assert.Equal(new[] { "login_step_connect", "login_step_sync" }, StepItems(login).Select(p_item => p_item.LocalizationLabel.key));
			Assert.Equal(new[] { "Connecting", "Syncing your data" }, StepItems(login).Select(p_item => p_item.LocalizationLabel.GetComponent<UILabel>().text));

			// The menu's loading screens take over and log in; each login step moves the bar and the step list.
			Assert.True(Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.UI.GameLoading != null, 300));
			Host.Step(2);
			NetworkGameServerController server = NetworkManager.networkManager.serverController;
			List<float> bar = new List<float>();
			List<string> steps = new List<string>();
			bool connected = false;
			server.LoginController.OnLoginProgress += p_progress => bar.Add(loading.LoadingProgress);
			server.LoginController.OnLoginStep += (p_step, p_count) => steps.Add(Icons(login));
			server.onConnectedToServer += p_evt => connected = true;
			Assert.True(Host.StepUntil(() => connected, 300));

			Assert.Equal(7, bar.Count);
			for (int i = 0; i < bar.Count; i++)
			{
				Assert.Equal(0.95f + 0.05f * i / 7f, bar[i], 3);
			}
			Assert.Equal(new[] { "spin none", "spin none", "check spin", "check spin", "check spin", "check spin", "check spin" }, steps);
			Assert.True(Host.StepUntil(() => !loading.gameObject.activeSelf && !login.gameObject.activeSelf, 60));
			Assert.Equal(1f, loading.LoadingProgress);
			Assert.True(QCApplication.Instance.UI.GameLoading == null);
		}
	}

	[Fact]
	public void WhileQueuedTheLoadingScreenShowsThePlaceAndTheFirstStepSpinsUntilTheLoginStarts()
	{
		using (BootSession session = new BootSession())
		{
			// The game server's one place is taken by another player.
			session.Server.MaxPlayers = 1;
			OtherPlayer first = new OtherPlayer(session.Server, "p2");
			Application.LoadLevel("0_loading");
			Transform root = GameObject.Find("UI_GameLoad").transform;
			GameLoadingView loading = root.Find(BallisticUI.ViewPath.GameLoadingView).GetComponent<GameLoadingView>();
			LoginScreenView login = root.Find(BallisticUI.ViewPath.LoginView).GetComponent<LoginScreenView>();
			UILabel queue = loading.transform.Find("m_queueLabel").GetComponent<UILabel>();

			// The login plugin reports the place in its queue (counted from 0): the first step spins.
			Assert.True(Host.StepUntil(() => queue.text == "1", 300));
			Assert.True(login.gameObject.activeSelf);
			Assert.Equal("spin none", Icons(login));

			// A place frees: the login starts, the place goes.
			first.Leave();
			Assert.True(Host.StepUntil(() => queue.text == string.Empty, 300));
		}
	}

	[Fact]
	public void WhenTheGameServerCannotBeReachedTheLoadingScreensCloseAsWell()
	{
		using (new BootSession(false))
		{
			Application.LoadLevel("0_loading");
			Transform root = GameObject.Find("UI_GameLoad").transform;
			GameLoadingView loading = root.Find(BallisticUI.ViewPath.GameLoadingView).GetComponent<GameLoadingView>();
			LoginScreenView login = root.Find(BallisticUI.ViewPath.LoginView).GetComponent<LoginScreenView>();
			bool failed = false;
			Assert.True(Host.StepUntil(() => QCApplication.Instance.MainMenu != null, 300));
			NetworkManager.networkManager.serverController.onConnectionFailed += p_evt => failed = true;

			Assert.True(Host.StepUntil(() => failed, 120));
			Assert.True(Host.StepUntil(() => !loading.gameObject.activeSelf && !login.gameObject.activeSelf, 60));
			Assert.False(NetworkManager.networkManager.serverController.isConnected);
		}
	}

	/// <summary>The login screen's step items: its template item, then the copies made for the other steps.</summary>
	private static LoginStepItem[] StepItems(LoginScreenView p_login)
	{
		return p_login.GetComponentsInChildren<LoginStepItem>(true);
	}

	/// <summary>The step items' icons: "check", "spin" or "none" each.</summary>
	private static string Icons(LoginScreenView p_login)
	{
		return string.Join(" ", StepItems(p_login).Select(p_item => p_item.CheckIcon.activeSelf ? "check" : p_item.RotateIcon.activeSelf ? "spin" : "none"));
	}

	#endregion

	#region Match loading screen

	[Fact]
	public void TheMatchLoadingScreenShowsTheMapItsModeATipAndTheProgressThenGoesAway()
	{
		using (BootSession session = new BootSession())
		{
			Assert.True(session.BootToHome());
			EndOfMatchSession.PlayNow();
			Assert.True(Host.StepUntil(() => GameObject.Find("UI_MapLoading") != null && QCApplication.Instance.UI.MapLoading != null && QCApplication.Instance.UI.MapLoading.IsVisible, 300));

			Transform view = GameObject.Find("UI_MapLoading").transform.Find(BallisticUI.ViewPath.MapLoadingView);
			Assert.Equal("SUNNSQUARE MALL", Label(view, "m_lblMapName"));
			Assert.Equal("A shopping mall on three floors.", Label(view, "m_lblMapDescription"));
			Assert.Equal("TEAM DEATHMATCH", Label(view, "m_lblModeName"));
			Assert.Equal("The team with the most kills wins.", Label(view, "m_lblModeDescription"));
			Assert.False(view.Find("m_lblTournament").gameObject.activeSelf);
			Assert.True(view.Find("m_lblGameModeHeader").gameObject.activeSelf);
			Assert.Same(NetworkManager.networkManager.roomController.CurrentRoomInfo.map.LoadingTexture, view.Find("m_rndMapDisplayImage").renderer.material.mainTexture);
			string[] tips = Enumerable.Range(1, 5).Select(p_tip => NGUILocalization.Localize("loading_tip_" + p_tip)).ToArray();
			string firstTip = Label(view, "m_tip");
			Assert.Contains(firstTip, tips);

			// The map's large picture is downloaded by name of its loading texture.
			Texture2D picture = null;
			TextureLoader.Instance.GetTexture("maploading/" + BootSession.FIRST_MATCH_MAP, TextureLoader.ImageFileFormat.Jpg, (p_name, p_texture) => picture = p_texture);
			Assert.True(Host.StepUntil(() => picture != null, 10));

			// Progress: the map bundle and the match UI up to 60%, then the map's textures; it only moves forward.
			LoadingBarComponent bar = view.Find("m_loadingBar").GetComponent<LoadingBarComponent>();
			List<float> progress = new List<float>();
			Assert.True(Host.StepUntil(() =>
			{
				progress.Add(bar.CurrentValue);
				return !view.gameObject.activeSelf;
			}, 600));
			Assert.Equal(0.06f, progress[0], 3);
			Assert.Contains(0.6f, progress);
			Assert.Equal(1f, progress[progress.Count - 1]);
			for (int i = 1; i < progress.Count; i++)
			{
				Assert.True(progress[i] >= progress[i - 1]);
			}

			// After it is hidden the screen and its root go away.
			Assert.True(Host.StepUntil(() => GameObject.Find("UI_MapLoading") == null, 60));
			Assert.True(QCApplication.Instance.UI.MapLoading == null);
		}
	}

	[Fact]
	public void EverySixSecondsAnotherTipShowsAndEachComesOnceBeforeAnyComesAgain()
	{
		using (BootSession l_session = new BootSession())
		{
			// The screen's rule, on the match loading screen brought as the menu's Play brings it (the loader kept from the
			// first scene): a load here is over in less than the tips' six seconds.
			Assert.True(l_session.BootToHome());
			Application.LoadLevel("2_map_loading");
			Host.Step();
			QCApplication.Instance.InitializeMapLoadingScreen();
			QCApplication.Instance.UI.MapLoading.Show();
			Transform view = GameObject.Find("UI_MapLoading").transform.Find(BallisticUI.ViewPath.MapLoadingView);

			QCApplication.Instance.UI.MapLoading.SetTip();
			List<string> tips = new List<string>();
			for (int i = 0; i < 6; i++)
			{
				tips.Add(Label(view, "m_tip"));
				Host.Step(181);
			}

			string[] all = Enumerable.Range(1, 5).Select(p_tip => NGUILocalization.Localize("loading_tip_" + p_tip)).ToArray();
			Assert.Equal(all.OrderBy(p_tip => p_tip), tips.Take(5).OrderBy(p_tip => p_tip));
			Assert.Contains(tips[5], all);
		}
	}

	private static string Label(Transform p_view, string p_field)
	{
		return p_view.Find(p_field).GetComponent<UILabel>().text;
	}

	#endregion
}
