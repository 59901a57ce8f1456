using System.Collections.Generic;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Onboarding: the nickname (alias) step of Play on a fresh profile, the onboarding tour's steps, kept
/// in the server-side persistent prefs. The menu is the one the program reaches after login (MenuSession), the matches
/// played from it as a player plays them (EndOfMatchSession), with the game server stand-in answering.
/// </summary>
public class OnboardingJobsTests
{
	#region Choose nickname

	[Fact]
	public void PlayOnAFreshProfileAsksANicknameRefusesAnEmptyAndATakenOneAndPlaysTheFirstMatchWithAGoodOne()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		using (ErrorLog l_errors = new ErrorLog())
		{
			MainMenuScreenView l_home = l_session.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu);
			PlayerAliasView l_alias = l_session.View<PlayerAliasView>(OnBoardingUI.ViewPath.AliasView);
			UIInput l_input = MenuSession.Field<UIInput>(l_alias, "m_inputField");
			UIButtonMultiTarget l_continue = MenuSession.Field<UIButtonMultiTarget>(l_alias, "m_continueButton");
			UILabel l_message = MenuSession.Field<UILabel>(l_alias, "m_lblValidationMessage");
			// A fresh profile starts the tour (kept in the server prefs): the home screen has no store hint yet.
			Assert.Equal((int)OnBoardingStep.NewPlayer, OnBoardingStepStored(l_session.Server));
			Assert.Empty(CustomStepsStored(l_session.Server));
			Assert.False(l_home.transform.Find("m_onboardingStore").gameObject.activeSelf);

			Player.Click(l_home, "play_button");
			Host.Step();
			Assert.True(l_alias.IsVisible);

			// Empty: the field says it is too short and Continue stays off; nothing goes to the server.
			l_input.text = "";
			Host.Step();
			Assert.False(l_continue.isEnabled);
			Assert.Equal(NGUILocalization.Localize("alias_too_short").ToUpper(), l_message.text);

			// Taken by another player: the server refuses it, the screen says so and stays.
			l_input.text = "Bravo";
			Host.Step();
			Player.Click(l_continue.transform);
			Assert.True(Host.StepUntil(() => l_message.text == NGUILocalization.Localize("alias_in_use").ToUpper(), 30));
			Assert.False(l_continue.isEnabled);
			Assert.True(l_alias.IsVisible);
			Assert.Equal(1, l_session.PlatformRequestCount(PlatformManager.Action.ChangeNickname));
			Assert.False(QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.NicknameSet));

			// Good: the nickname is the player's, the step is stored in the server prefs and the queued game is asked for:
			// a new player's first match, team deathmatch on SUNNSQUARE_MALL.
			l_input.text = "Rookie_1";
			Host.Step();
			Player.Click(l_continue.transform);
			// The game is asked for once the clock is synced again (its samples need the wall clock to move on).
			Assert.True(Host.StepUntil(() => !l_alias.IsVisible && LastGameRequest(l_session) != null, 3000));
			Assert.Equal("Rookie_1", UserProfile.Instance.UserData.Nickname);
			Assert.Equal("Rookie_1", l_session.ServerProfile.getString("f"));
			Assert.Equal((int)OnBoardingStep.NicknameSet, OnBoardingStepStored(l_session.Server));
			EsObject l_request = LastGameRequest(l_session);
			Assert.Equal((byte)GameMap.SUNNSQUARE_MALL, l_request.getByte("c"));
			Assert.Equal((byte)GameModeType.TeamDeathMatch, l_request.getByte("b"));
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void NicknameRulesRefuseShortLongNumberFirstSpacedSymbolRepeatedOffensiveAndReservedNames()
	{
		Assert.Equal(PlayerAliasController.AliasValidity.Valid, PlayerAliasController.ValidateNickname("Rookie_1"));
		Assert.Equal(PlayerAliasController.AliasValidity.Valid, PlayerAliasController.ValidateNickname("Новичок"));
		Assert.Equal(PlayerAliasController.AliasValidity.TooShort, PlayerAliasController.ValidateNickname("ab"));
		Assert.Equal(PlayerAliasController.AliasValidity.TooLong, PlayerAliasController.ValidateNickname("abcdefghijklm"));
		Assert.Equal(PlayerAliasController.AliasValidity.StartsWithNumber, PlayerAliasController.ValidateNickname("1rookie"));
		Assert.Equal(PlayerAliasController.AliasValidity.ContainsSpace, PlayerAliasController.ValidateNickname("my rookie"));
		Assert.Equal(PlayerAliasController.AliasValidity.ContainsSpecialSymbol, PlayerAliasController.ValidateNickname("rookie!"));
		Assert.Equal(PlayerAliasController.AliasValidity.MoreThan3EqualCharsInARow, PlayerAliasController.ValidateNickname("rooooky"));
		Assert.Equal(PlayerAliasController.AliasValidity.Offensive, PlayerAliasController.ValidateNickname("bullshit"));
		Assert.Equal(PlayerAliasController.AliasValidity.Invalid, PlayerAliasController.ValidateNickname("rumbler"));
	}

	#endregion

	#region Onboarding tour

	[Fact]
	public void TheFirstMatchsEndSendsThePlayerToTheStoreUntilTheArmyIsSeenAndEachStepIsKeptInTheServerPrefs()
	{
		using (EndOfMatchSession l_session = EndOfMatchSession.InMatch(false))
		using (ErrorLog l_errors = new ErrorLog())
		{
			// The first match ends (the game controller tells the onboarding).
			l_session.EndMatch();
			Assert.Equal((int)OnBoardingStep.CompletedFirstMatch, OnBoardingStepStored(l_session.Server));

			// Quit: back on the home screen the player is sent to the store: the hint shows.
			MainMenuScreenView l_home = QuitToHome(l_session);
			Assert.Equal((int)OnBoardingStep.WaitingAVisitToStore, OnBoardingStepStored(l_session.Server));
			Assert.True(l_home.transform.Find("m_onboardingStore").gameObject.activeSelf);

			// The army screen ends the tour. An earlier step coming late (a rule of the steps) changes nothing.
			Player.Click(l_home, "army_button");
			Assert.Equal((int)OnBoardingStep.CompletedOnBoarding, OnBoardingStepStored(l_session.Server));
			QCApplication.Instance.OnBoarding.NotifyNicknameSet();
			Assert.Equal((int)OnBoardingStep.CompletedOnBoarding, OnBoardingStepStored(l_session.Server));

			// Back home (a hero's entry, then the hero menu's back), and the next time the home screen comes (after the
			// next match) it has no hint.
			Player.Click(GameObject.Find(MenuSession.ROOT).transform.Find(BallisticUI.ViewPath.ArmyView + "/page_0/vanguard/button"));
			Player.Click(GameObject.Find(MenuSession.ROOT).transform.Find(BallisticUI.ViewPath.HeroOverviewMenu + "/m_goBackToMain"));
			Assert.True(Host.StepUntil(() => l_home.IsVisible, 30));
			Player.Click(l_home, "play_button");
			l_session.Ready(false);
			l_session.EndMatch();
			Assert.False(QuitToHome(l_session).transform.Find("m_onboardingStore").gameObject.activeSelf);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void AfterTheFirstMatchTheEndScreensShowTheTourPopupsOneAfterAnotherOnceEach()
	{
		using (EndOfMatchSession l_session = EndOfMatchSession.InMatch(true))
		using (ErrorLog l_errors = new ErrorLog())
		{
			l_session.EndMatch();
			OnBoardingLockboxView l_lockboxTour = l_session.EndView<OnBoardingLockboxView>(OnBoardingUI.ViewPath.LockboxView);
			FirstClassLevelUpView l_levelUp = l_session.EndView<FirstClassLevelUpView>(OnBoardingUI.ViewPath.FirstClassLevelUpView);
			EndLockboxesView l_lockboxes = l_session.EndView<EndLockboxesView>(BallisticUI.ViewPath.EndLockboxesView);
			EndGameRewardsView l_rewards = l_session.EndView<EndGameRewardsView>(BallisticUI.ViewPath.EndGameRewardsView);

			// After the card rewards: the lockbox popup, whose Continue stores its step and goes on to the lockboxes.
			Player.Click(l_session.Scoreboard, "m_clickToContinueCollider");
			FinishFirstMatchView l_firstMatchEnd = l_session.EndView<FinishFirstMatchView>(OnBoardingUI.ViewPath.FinishFirstMatchView);
			Assert.True(Host.StepUntil(() => l_firstMatchEnd.IsVisible, 60));
			Player.Click(l_firstMatchEnd, "continue");
			ContinueCardRewards(l_session);
			Assert.True(l_lockboxTour.IsVisible);
			Player.Click(l_lockboxTour, "continue");
			Assert.Contains("lockbox_completed", CustomStepsStored(l_session.Server));
			Assert.True(l_lockboxes.IsVisible);

			// After the lockboxes: the first class level-up popup, whose Continue goes on (no class levelled up yet)
			// to the rewards.
			ContinueLockboxes(l_lockboxes);
			Assert.True(l_levelUp.IsVisible);
			Player.Click(l_levelUp, "continue");
			Assert.True(Host.StepUntil(() => l_rewards.IsVisible && !l_levelUp.IsVisible, 30));

			// Once only: at the next match's end (its screens made anew) the card rewards lead straight to the lockboxes,
			// and these to the rewards.
			l_session.PlayAgain(true);
			l_session.EndMatch();
			l_lockboxes = l_session.EndView<EndLockboxesView>(BallisticUI.ViewPath.EndLockboxesView);
			l_rewards = l_session.EndView<EndGameRewardsView>(BallisticUI.ViewPath.EndGameRewardsView);
			Player.Click(l_session.Scoreboard, "m_clickToContinueCollider");
			ContinueCardRewards(l_session);
			Assert.False(l_session.EndView<OnBoardingLockboxView>(OnBoardingUI.ViewPath.LockboxView).IsVisible);
			Assert.True(l_lockboxes.IsVisible);
			ContinueLockboxes(l_lockboxes);
			Assert.False(l_session.EndView<FirstClassLevelUpView>(OnBoardingUI.ViewPath.FirstClassLevelUpView).IsVisible);
			Assert.True(Host.StepUntil(() => l_rewards.IsVisible, 30));
			l_errors.AssertNone();
		}
	}

	#endregion

	#region Helpers

	/// <summary>The onboarding step the server prefs hold ("obd_v1": the onboarding data as JSON).</summary>
	private static int OnBoardingStepStored(EsGameServer p_server)
	{
		return (int)JsonMapper.ToObject(MenuSession.ServerPrefs(p_server)["obd_v1"])["CurrentStep"];
	}

	/// <summary>The custom onboarding steps the server prefs hold.</summary>
	private static List<string> CustomStepsStored(EsGameServer p_server)
	{
		List<string> l_steps = new List<string>();
		JsonData l_data = JsonMapper.ToObject(MenuSession.ServerPrefs(p_server)["obd_v1"])["CustomSteps"];
		for (int i = 0; i < l_data.Count; i++)
		{
			l_steps.Add((string)l_data[i]);
		}
		return l_steps;
	}

	/// <summary>Quit on the post-match menu: steps until the menu's home screen shows.</summary>
	private static MainMenuScreenView QuitToHome(EndOfMatchSession p_session)
	{
		Player.Click(p_session.EndView<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults), "quit");
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.UI.MainMenu != null && QCApplication.Instance.UI.MainMenu.IsVisible, 600));
		return GameObject.Find(MenuSession.ROOT).transform.Find(BallisticUI.ViewPath.MainMenu).GetComponent<MainMenuScreenView>();
	}

	/// <summary>The card rewards come; once their cards are done, a click on them: they go.</summary>
	private static void ContinueCardRewards(EndOfMatchSession p_session)
	{
		EndBoardRewardsView l_cards = p_session.EndView<EndBoardRewardsView>(BallisticUI.ViewPath.EndBoardRewards);
		Assert.True(Host.StepUntil(() => l_cards.IsVisible && l_cards.ClickToContinueCollider.enabled, 300));
		Player.Click(l_cards.ClickToContinueCollider.transform);
		Assert.True(Host.StepUntil(() => !l_cards.IsVisible, 30));
	}

	/// <summary>Once the lockboxes' cards are done, their Continue: they go.</summary>
	private static void ContinueLockboxes(EndLockboxesView p_lockboxes)
	{
		Transform l_continue = p_lockboxes.transform.Find("continue");
		Assert.True(Host.StepUntil(() => l_continue.gameObject.activeSelf, 600));
		Player.Click(l_continue);
		Assert.True(Host.StepUntil(() => !p_lockboxes.IsVisible, 30));
	}

	/// <summary>The last game request (node controller "BNC", action 0) the server received, null when none.</summary>
	private static EsObject LastGameRequest(MenuSession p_session)
	{
		EsObject l_last = null;
		foreach (PluginRequest l_request in p_session.Server.PluginRequests)
		{
			if (l_request.PluginName == "BNC" && l_request.Parameters.getByte("a") == 0)
			{
				l_last = l_request.Parameters;
			}
		}
		return l_last;
	}

	#endregion
}
