using System.Collections.Generic;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Area D, onboarding: D1 the nickname (alias) step of Play on a fresh profile, D2 the onboarding tour's steps, kept
/// in the server-side persistent prefs. The menu is the one the program reaches after login (MenuSession), with the
/// game server stand-in answering.
/// </summary>
public class OnboardingJobsTests
{
	#region D1 Choose nickname

	[Fact]
	public void PlayOnAFreshProfileAsksANicknameRefusesAnEmptyAndATakenOneAndPlaysTheFirstMatchWithAGoodOne()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		{
			PlayerAliasView l_alias = l_session.View<PlayerAliasView>(OnBoardingUI.ViewPath.AliasView);
			UIInput l_input = MenuSession.Field<UIInput>(l_alias, "m_inputField");
			UIButtonMultiTarget l_continue = MenuSession.Field<UIButtonMultiTarget>(l_alias, "m_continueButton");
			UILabel l_message = MenuSession.Field<UILabel>(l_alias, "m_lblValidationMessage");

			Player.Click(l_session.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "play_button");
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
			Assert.True(l_continue.isEnabled);
			l_continue.SendMessage("OnClick");
			Assert.True(Host.StepUntil(() => l_message.text == NGUILocalization.Localize("alias_in_use").ToUpper(), 30));
			Assert.False(l_continue.isEnabled);
			Assert.True(l_alias.IsVisible);
			Assert.Equal(1, l_session.PlatformRequestCount(PlatformManager.Action.ChangeNickname));
			Assert.False(QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.NicknameSet));

			// Good: the nickname is the player's, the step is stored in the server prefs and the queued game is asked for:
			// a new player's first match, team deathmatch on SUNNSQUARE_MALL.
			l_input.text = "Rookie_1";
			Host.Step();
			l_continue.SendMessage("OnClick");
			// The game is asked for once the clock is synced again (its samples need the wall clock to move on).
			Assert.True(Host.StepUntil(() => !l_alias.IsVisible && LastGameRequest(l_session) != null, 3000));
			Assert.Equal("Rookie_1", UserProfile.Instance.UserData.Nickname);
			Assert.Equal("Rookie_1", l_session.ServerProfile.getString("f"));
			Assert.Equal((int)OnBoardingStep.NicknameSet, OnBoardingStepStored(l_session));
			EsObject l_request = LastGameRequest(l_session);
			Assert.Equal((byte)GameMap.SUNNSQUARE_MALL, l_request.getByte("c"));
			Assert.Equal((byte)GameModeType.TeamDeathMatch, l_request.getByte("b"));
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

	#region D2 Onboarding tour

	[Fact]
	public void TheTourGoesStepByStepFromNewPlayerToTheStoreVisitAndKeepsEachStepInTheServerPrefs()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		{
			MainMenuScreenView l_home = l_session.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu);
			GameObject l_storeHint = l_home.transform.Find("m_onboardingStore").gameObject;

			// A fresh profile starts the tour: the home screen has no store hint yet.
			Assert.Equal((int)OnBoardingStep.NewPlayer, OnBoardingStepStored(l_session));
			Assert.Equal(0, CustomStepsStored(l_session).Count);
			Assert.False(l_storeHint.activeSelf);

			// The first match ends (the game controller tells the onboarding); back on the home screen the player is
			// sent to the store: the hint shows.
			QCApplication.Instance.OnBoarding.NotifyFirstMatchEnd();
			Assert.Equal((int)OnBoardingStep.CompletedFirstMatch, OnBoardingStepStored(l_session));
			QCApplication.Instance.MainMenu.DisplayHomeScreen();
			Assert.Equal((int)OnBoardingStep.WaitingAVisitToStore, OnBoardingStepStored(l_session));
			Assert.True(l_storeHint.activeSelf);

			// The army screen ends the tour; the home screen drops the hint. An earlier step coming late changes nothing.
			Player.Click(l_session.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "army_button");
			Assert.Equal((int)OnBoardingStep.CompletedOnBoarding, OnBoardingStepStored(l_session));
			QCApplication.Instance.OnBoarding.NotifyNicknameSet();
			Assert.Equal((int)OnBoardingStep.CompletedOnBoarding, OnBoardingStepStored(l_session));
			QCApplication.Instance.UI.Army.Hide();
			QCApplication.Instance.MainMenu.DisplayHomeScreen();
			Assert.False(l_storeHint.activeSelf);
		}
	}

	[Fact]
	public void AfterTheFirstMatchTheEndScreensShowTheTourPopupsOneAfterAnotherOnceEach()
	{
		using (MenuSession l_session = MenuSession.LogIn())
		{
			QCApplication.Instance.OnBoarding.NotifyFirstMatchEnd();
			l_session.GoToEndOfMatch();
			OnBoardingUI l_tour = QCApplication.Instance.UI.OnBoarding;
			OnBoardingLockboxView l_lockboxes = l_session.View<OnBoardingLockboxView>(OnBoardingUI.ViewPath.LockboxView);
			FirstClassLevelUpView l_levelUp = l_session.View<FirstClassLevelUpView>(OnBoardingUI.ViewPath.FirstClassLevelUpView);

			// After the card rewards: the lockbox popup, whose Continue stores its step and goes on to the lockboxes.
			l_tour.Lockbox.Show();
			Host.Step();
			Assert.True(l_lockboxes.IsVisible);
			l_lockboxes.Continue();
			Host.Step();
			Assert.Contains("lockbox_completed", CustomStepsStored(l_session));
			Assert.True(QCApplication.Instance.UI.EndgameLockboxes.IsVisible);
			// Once only: the next time the lockboxes come at once. (The popup's Continue button also plays its call-out.)
			l_tour.Lockbox.Hide();
			QCApplication.Instance.UI.EndgameLockboxes.Hide();
			Host.Step();
			l_tour.Lockbox.Show();
			Host.Step();
			Assert.False(l_lockboxes.IsVisible);
			Assert.True(QCApplication.Instance.UI.EndgameLockboxes.IsVisible);

			// After the lockboxes: the first class level-up popup, whose Continue goes on (no class levelled up yet)
			// to the rewards.
			l_tour.FirstClassLevelUp.Show();
			Host.Step();
			Assert.True(l_levelUp.IsVisible);
			l_levelUp.Continue();
			Host.Step();
			Assert.True(QCApplication.Instance.UI.EndGameRewards.IsVisible);
		}
	}

	#endregion

	#region Helpers

	/// <summary>The onboarding step the server prefs hold ("obd_v1": the onboarding data as JSON).</summary>
	private static int OnBoardingStepStored(MenuSession p_session)
	{
		return (int)JsonMapper.ToObject(p_session.ServerPrefs()["obd_v1"])["CurrentStep"];
	}

	/// <summary>The custom onboarding steps the server prefs hold.</summary>
	private static List<string> CustomStepsStored(MenuSession p_session)
	{
		List<string> l_steps = new List<string>();
		JsonData l_data = JsonMapper.ToObject(p_session.ServerPrefs()["obd_v1"])["CustomSteps"];
		for (int i = 0; i < l_data.Count; i++)
		{
			l_steps.Add((string)l_data[i]);
		}
		return l_steps;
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
