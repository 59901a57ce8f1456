using System.Collections.Generic;
using System.Linq;
using Ballistic.Asset.Utils;
using Branevia.Asset.Utils;
using com.branevia.platform;
using UnityEngine;
using Xunit;

/// <summary>
/// Area A, boot and loading: the client's boot in 0_loading up to the menu load (A1), the scene flow between menu,
/// match and end of match (A2), the loading and login progress screens (A5) and the match loading screen (A6), run
/// from the first scene with the stand-in page, platform and game server (BootSession, Scenes).
/// </summary>
public class BootJobsTests
{
	#region A1 Boot client and get launch data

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

	#region A2 Scene flow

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
			RoomInfo room = session.JoinRoom();
			session.Loaded.Clear();

			GameController.gameModeType = room.RoomGameMode;
			MapLoader.Instance.LoadMap(room.map);
			Assert.True(Host.StepUntil(() => Application.loadedLevelName == BootSession.MAP && QCApplication.Instance.GameScreens != null, 300));

			Assert.Equal(new[] { "2_map_loading", "UIWork_ingame", BootSession.MAP }, session.Loaded.Where(p_scene => p_scene != "GameplayAssets"));
			string bundle = AssetLoader.GetInnerPathToAsset(BootSession.MAP);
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
	public void AtTheMatchEndTheEndScreensFollowAfterSixSecondsWithTheScoreboardAndThenTheMenuAfterTheProfile()
	{
		using (BootSession session = new BootSession())
		{
			Assert.True(session.BootToHome());
			RoomInfo room = session.JoinRoom();
			GameController.gameModeType = room.RoomGameMode;
			MapLoader.Instance.LoadMap(room.map);
			Assert.True(Host.StepUntil(() => Application.loadedLevelName == BootSession.MAP && QCApplication.Instance.GameScreens != null, 300));
			GameObject scoreboard = GameObject.Find("UI_Game").transform.Find(BallisticUI.ViewPath.EndBoardScoreboardView).gameObject;
			session.Loaded.Clear();

			MapLoader.Instance.LoadEndGame();
			Host.Step(175);
			Assert.Empty(session.Loaded);
			Assert.True(Host.StepUntil(() => QCApplication.Instance.UI.MenuMatchResults != null, 300));

			Assert.Equal(new[] { "2_map_loading", "3_end_game", "UIWork_endgame" }, session.Loaded);
			Assert.Same(GameObject.Find("UI_EndGame").GetComponent<UIRoot>(), BallisticScreenController.Root);
			Assert.Same(BallisticScreenController.Root.transform, scoreboard.transform.parent);
			Assert.Null(GameObject.Find("UI_Game"));
			Assert.True(QCApplication.Instance.UI.IsEndGame);

			// The end screen asked for again changes nothing; back to the menu, the profile is asked for first.
			MapLoader.Instance.LoadEndGame();
			session.Loaded.Clear();
			int profileRequests = session.ProfileRequests();
			MapLoader.Instance.LoadMenu(true);
			Assert.True(MatchmakingController.LeavingGame);
			Assert.True(Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.MainMenu != null, 300));
			Assert.Equal(new[] { "2_map_loading", "1_menu", "UIWork" }, session.Loaded);
			Assert.True(session.ProfileRequests() > profileRequests);

			// The menu asked for from the menu loads nothing.
			session.Loaded.Clear();
			MapLoader.Instance.LoadMenu(false);
			Host.Step(30);
			Assert.Empty(session.Loaded);
		}
	}

	#endregion

	#region A5 Loading and login progress UI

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

			// The menu levels are there to stream (90%); once the translations are in (5%, shown with the next login
			// progress) the login screen shows.
			Assert.True(Host.StepUntil(() => login.gameObject.activeSelf, 60));
			Assert.Equal(0.9f, loading.LoadingProgress, 3);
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
		using (new BootSession())
		{
			Application.LoadLevel("0_loading");
			Transform root = GameObject.Find("UI_GameLoad").transform;
			GameLoadingView loading = root.Find(BallisticUI.ViewPath.GameLoadingView).GetComponent<GameLoadingView>();
			LoginScreenView login = root.Find(BallisticUI.ViewPath.LoginView).GetComponent<LoginScreenView>();
			UILabel queue = loading.transform.Find("m_queueLabel").GetComponent<UILabel>();
			// The menu's loading screens listen to the login, which starts two seconds later.
			Assert.True(Host.StepUntil(() => QCApplication.Instance.MainMenu != null, 300));
			Host.Step(2);
			Assert.True(login.gameObject.activeSelf);
			Assert.Equal("none none", Icons(login));

			// The login plugin reports the place in its queue (counted from 0).
			NetworkManager.networkManager.serverController.LoginController.EventDecoder.read(new LoginPositionUpdateEvent(4));
			Assert.Equal("5", queue.text);
			Assert.Equal("spin none", Icons(login));

			NetworkManager.networkManager.serverController.LoginController.EventDecoder.read(new LoginStartedEvent(2));
			Assert.Equal(string.Empty, queue.text);
			Assert.Equal("spin none", Icons(login));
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

	#region A6 Match loading screen

	[Fact]
	public void TheMatchLoadingScreenShowsTheMapItsModeATipAndTheProgressThenGoesAway()
	{
		using (BootSession session = new BootSession())
		{
			Assert.True(session.BootToHome());
			RoomInfo room = session.JoinRoom();
			GameController.gameModeType = room.RoomGameMode;
			MapLoader.Instance.LoadMap(room.map);
			Assert.True(Host.StepUntil(() => GameObject.Find("UI_MapLoading") != null && QCApplication.Instance.UI.MapLoading != null && QCApplication.Instance.UI.MapLoading.IsVisible, 60));

			Transform view = GameObject.Find("UI_MapLoading").transform.Find(BallisticUI.ViewPath.MapLoadingView);
			Assert.Equal("CORPORATE PARK", Label(view, "m_lblMapName"));
			Assert.Equal("Office towers around a walled park.", Label(view, "m_lblMapDescription"));
			Assert.Equal("TEAM DEATHMATCH", Label(view, "m_lblModeName"));
			Assert.Equal("The team with the most kills wins.", Label(view, "m_lblModeDescription"));
			Assert.False(view.Find("m_lblTournament").gameObject.activeSelf);
			Assert.True(view.Find("m_lblGameModeHeader").gameObject.activeSelf);
			Assert.Same(room.map.LoadingTexture, view.Find("m_rndMapDisplayImage").renderer.material.mainTexture);
			string[] tips = Enumerable.Range(1, 5).Select(p_tip => NGUILocalization.Localize("loading_tip_" + p_tip)).ToArray();
			string firstTip = Label(view, "m_tip");
			Assert.Contains(firstTip, tips);

			// The map's large picture is downloaded by name of its loading texture.
			Texture2D picture = null;
			TextureLoader.Instance.GetTexture("maploading/" + BootSession.MAP, TextureLoader.ImageFileFormat.Jpg, (p_name, p_texture) => picture = p_texture);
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
			// The match loading screen as the menu's Play brings it (the loader kept from the first scene).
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
