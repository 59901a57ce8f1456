using System.Collections.Generic;
using System.Linq;
using Branevia.Ballistic.Party;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using Xunit;

/// <summary>
/// End of match: the match end and the end-game scene, the rewards and match statistics, the
/// end-of-match lockboxes, the post-match menu. A match on the game server stand-in, played from the home screen
/// and ended by the server (EndOfMatchSession); the screens are clicked as a player would.
/// </summary>
public class EndOfMatchJobsTests
{
	#region Match end and end-game scene

	[Fact]
	public void TheMatchEndSendsTheMapPerformanceShowsTheScoreboardThenLoadsTheEndSceneWithTheProfileRefreshed()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(false))
		{
			long credits = UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.Credits);
			int profileRequests = session.PlatformRequests(PlatformManager.Action.UpdateUserInfo).Count;
			LoadingBarComponent bar = EndOfMatchSession.Part<LoadingBarComponent>(session.Scoreboard, "m_progressBar");

			using (ErrorLog errors = new ErrorLog())
			{
				Assert.True(session.Server.EndGame(NetworkManager.networkManager.roomController.RoomId));
				Assert.True(Host.StepUntil(() => BaseGameMode.GameEndData != null, 30));

				// The map's performance goes to the game plugin; the scoreboard shows the teams' tickets (no one died: a
				// tie, won by MFA, the player's team) and the rating the win gave.
				Assert.Single(new List<PluginRequest>(session.Server.PluginRequests).FindAll(p_request => p_request.PluginName == ElectroServerConstants.GameControllerPluginName && p_request.Parameters.getByte("a") == (byte)NetworkGameAction.MAP_PERFORMANCE && p_request.Parameters.variableExists("m")));
				Assert.True(session.Scoreboard.IsVisible);
				Assert.Equal("20", EndOfMatchSession.Text(session.Scoreboard, "m_blueTeamScoreLabel"));
				Assert.Equal("20", EndOfMatchSession.Text(session.Scoreboard, "m_redTeamScoreLabel"));
				Assert.Equal("The teams tied", EndOfMatchSession.Text(session.Scoreboard, "m_victoryOrDefeatLabel"));
				Assert.Equal("1010", EndOfMatchSession.Text(session.Scoreboard, "m_ratingLabel"));

				// Six seconds on the map, then the loading bar fills while the profile is asked for and the scenes load.
				Host.Step(170);
				Assert.Equal("sunnsquare_mall", Application.loadedLevelName);
				Assert.True(Host.StepUntil(() => bar.gameObject.activeSelf, 30));
				float progress = bar.CurrentValue;
				Host.Step(10);
				Assert.True(bar.CurrentValue > progress);
				Assert.True(Host.StepUntil(() => QCApplication.Instance.UI.MenuMatchResults != null, 300));

				// The end scene, the scoreboard moved to its UI, the match UI gone, the profile with the match's credits.
				Assert.Equal("3_end_game", Application.loadedLevelName);
				Assert.Same(GameObject.Find("UI_EndGame").transform, session.Scoreboard.transform.parent);
				Assert.Null(GameObject.Find("UI_Game"));
				Assert.True(session.PlatformRequests(PlatformManager.Action.UpdateUserInfo).Count > profileRequests);
				Assert.Equal(credits + 50, UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.Credits));
				Assert.True(EndOfMatchSession.Part<Collider>(session.Scoreboard, "m_clickToContinueCollider").enabled);

				// A click on it: the scoreboard goes, the first match's end comes.
				Player.Click(session.Scoreboard, "m_clickToContinueCollider");
				Assert.True(Host.StepUntil(() => session.EndView<FinishFirstMatchView>(OnBoardingUI.ViewPath.FinishFirstMatchView).IsVisible, 60));
				Assert.False(session.Scoreboard.gameObject.activeInHierarchy);
				errors.AssertNone();
			}
		}
	}

	[Fact]
	public void TheScoreboardShowsALossWhenTheOtherTeamHasMoreTickets()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(true))
		{
			session.BeKilled();
			session.EndMatch();

			Assert.Equal(Team.SMOKE, BaseGameMode.GameEndData.WinnerTeam);
			Assert.Equal("19", EndOfMatchSession.Text(session.Scoreboard, "m_blueTeamScoreLabel"));
			Assert.Equal("20", EndOfMatchSession.Text(session.Scoreboard, "m_redTeamScoreLabel"));
			Assert.Equal("Your team lost", EndOfMatchSession.Text(session.Scoreboard, "m_victoryOrDefeatLabel"));
			Assert.Equal("990", EndOfMatchSession.Text(session.Scoreboard, "m_ratingLabel"));
		}
	}

	#endregion

	#region Rewards and match statistics

	[Fact]
	public void TheRewardCardFillsTheHerosXPBarThroughItsLevelUpThenContinuesToTheLockboxes()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(true))
		{
			session.Fight(4);
			session.EndMatch();
			using (ErrorLog errors = new ErrorLog())
			{
				Player.Click(ToFirstMatchEnd(session), "continue");
				EndBoardRewardsView cards = session.EndView<EndBoardRewardsView>(BallisticUI.ViewPath.EndBoardRewards);
				RewardCardComponent card = cards.Cards[0];
				UISlider bar = EndOfMatchSession.Part<UISlider>(card, "m_newXPScroll");

				// Four kills in a row: 125 points, 1250 XP: the vanguard's bar fills level 1 (1000 XP)...
				Assert.True(cards.IsVisible);
				Assert.Equal("Vanguard", EndOfMatchSession.Text(card, "m_className"));
				Assert.Equal("+ 1250 XP", EndOfMatchSession.Text(card, "m_earnedXP"));
				Assert.True(Host.StepUntil(() => bar.sliderValue == 1f, 120));
				Assert.Equal("1", EndOfMatchSession.Text(card, "m_previousLevelLabel"));
				Assert.Equal("2", EndOfMatchSession.Text(card, "m_nextLevelLabel"));

				// ... plays the level-up animation, then fills level 2 to 250 of 1500.
				Assert.True(Host.StepUntil(() => cards.ClickToContinue.activeSelf, 120));
				Assert.Equal(250f / 1500f, bar.sliderValue, 3);
				Assert.Equal("2", EndOfMatchSession.Text(card, "m_previousLevelLabel"));
				Assert.Equal("3", EndOfMatchSession.Text(card, "m_nextLevelLabel"));
				Assert.True(cards.ClickToContinueCollider.enabled);

				Player.Click(cards.ClickToContinueCollider.transform);
				Assert.True(Host.StepUntil(() => session.EndView<OnBoardingLockboxView>(OnBoardingUI.ViewPath.LockboxView).IsVisible, 30));
				Assert.True(Host.StepUntil(() => !cards.IsVisible, 30));
				errors.AssertNone();
			}
		}
	}

	[Fact]
	public void TheRewardCardComesInShowingTheHerosLevelAndTheNextOne()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(true))
		{
			session.Fight(4);
			session.EndMatch();
			Player.Click(ToFirstMatchEnd(session), "continue");
			EndBoardRewardsView cards = session.EndView<EndBoardRewardsView>(BallisticUI.ViewPath.EndBoardRewards);
			RewardCardComponent card = cards.Cards[0];

			// The vanguard's card, as it comes in (its bar not yet filling): level 1, the next level 2.
			Assert.True(cards.IsVisible);
			Assert.Equal("1", EndOfMatchSession.Text(card, "m_previousLevelLabel"));
			Assert.Equal("2", EndOfMatchSession.Text(card, "m_nextLevelLabel"));
		}
	}

	[Fact]
	public void TheRewardsShowTheHerosXPCreditsLevelAndSkillPointWithAndWithoutBoost()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(true))
		{
			session.Fight(4);
			session.EndMatch();
			using (ErrorLog errors = new ErrorLog())
			{
				EndGameRewardsView rewards = ToRewards(session, true);

				Assert.True(rewards.IsVisible);
				Assert.Equal("Vanguard", rewards.ClassNameLabel.text);
				Assert.Equal("1250", rewards.XPWithoutBoostLabel1.text);
				Assert.Equal("3125", rewards.XPWithBoostLabel1.text);
				Assert.Equal("175", rewards.CreditsWithoutBoostLabel1.text);
				Assert.Equal("438", rewards.CreditsWithBoostLabel1.text);
				Assert.Equal("2", rewards.CurrentLevelLabel.text);
				Assert.Equal("250", rewards.CurrentXPLabel.text);
				Assert.Equal("1500", rewards.NextLevelLabel.text);
				Assert.Equal(250f / 1500f, rewards.NextLevelSlider.sliderValue, 3);
				Assert.True(rewards.LevelUpObject.activeSelf);
				Assert.True(rewards.SkillPointsObject.activeSelf);
				Assert.Equal("+1", rewards.SkillPointsLabel.text);
				SoldierButton vanguard = Soldier(rewards, HeroClass.Vanguard);
				Assert.True(vanguard.IsAvailable);
				Assert.True(EndOfMatchSession.Part<Transform>(vanguard, "m_levelUpContainer").gameObject.activeSelf);
				Assert.False(Soldier(rewards, HeroClass.Marksman).IsAvailable);
				errors.AssertNone();
			}
		}
	}

	[Fact]
	public void TheHeroButtonsShowAnOwnedHeroOfferAnotherForSaleAndSkillsOpenTheHeroWithoutTheNewPointHintAfter()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(true))
		{
			session.Fight(4);
			session.EndMatch();
			using (ErrorLog errors = new ErrorLog())
			{
				EndGameRewardsView rewards = ToRewards(session, true);
				GameObject newSkillPoint = EndOfMatchSession.Part<Transform>(rewards, "m_newSkillPointContainer").gameObject;
				Assert.True(newSkillPoint.activeSelf);

				// A hero not owned: its purchase, cancelled.
				UnifiedPurchaseModal purchase = session.EndView<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
				Player.Click(Soldier(rewards, HeroClass.Marksman), "Locked");
				Assert.True(purchase.IsVisible);
				Player.Click(purchase, "m_goCancelButton");
				Assert.True(Host.StepUntil(() => !purchase.IsVisible, 30));

				// The owned hero: its rewards.
				Player.Click(Soldier(rewards, HeroClass.Vanguard), "Unlocked");
				Assert.Equal("Vanguard", rewards.ClassNameLabel.text);

				// Its skills: the hero's skill tree; back on the rewards, the level-up no longer calls for the skill point.
				Player.Click(rewards, "skills");
				Host.Step(30);
				Assert.Equal(HeroClass.Vanguard, QCApplication.Instance.UI.HeroOverview.GetCurrentHeroClass());
				LoadoutScreenView loadout = session.EndView<LoadoutScreenView>(BallisticUI.ViewPath.LoadoutsView);
				Assert.True(loadout.IsVisible);
				Assert.False(rewards.IsVisible);
				// Its primary slot brings the arsenal in.
				Player.Click(loadout, "m_primaryIcon");
				Assert.True(Host.StepUntil(() => session.EndView<ArsenalScreenView>(BallisticUI.ViewPath.ArsenalView).IsVisible && !loadout.IsVisible, 30));
				BackToRewards(session);
				Assert.True(rewards.LevelUpObject.activeSelf);
				Assert.False(newSkillPoint.activeSelf);

				// Customize and Arsenal: the hero's overview and its arsenal.
				Player.Click(rewards, "customize");
				Host.Step(30);
				Assert.True(session.EndView<OverviewScreenView>(BallisticUI.ViewPath.HeroOverviewView).IsVisible);
				BackToRewards(session);
				Player.Click(rewards, "arsenal");
				Host.Step(30);
				Assert.True(session.EndView<ArsenalScreenView>(BallisticUI.ViewPath.ArsenalView).IsVisible);
				errors.AssertNone();
			}
		}
	}

	[Fact]
	public void TheStatisticsShowThePlayersAndItsHerosKillsDeathsRatioAndBestWeapon()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(true))
		using (ErrorLog errors = new ErrorLog())
		{
			session.Fight(4);
			session.BeKilled();
			session.EndMatch();
			// The post-match menu's MATCH RESULTS brings the statistics in.
			StatisticsView statistics = session.EndView<StatisticsView>(BallisticUI.ViewPath.StatisticsView);
			Player.Click(session.EndView<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults), "m_lblMatchResults");
			Host.Step(30);

			Assert.True(statistics.IsVisible);
			Assert.Equal("04", EndOfMatchSession.Text(statistics, "m_lblTotalKills"));
			Assert.Equal("01", EndOfMatchSession.Text(statistics, "m_lblTotalDeaths"));
			Assert.Equal("4.00", EndOfMatchSession.Text(statistics, "m_lblTotalKillDeathRatio"));
			Assert.Equal("125", EndOfMatchSession.Text(statistics, "m_lblTotalScore"));
			Assert.Equal("Vanguard", EndOfMatchSession.Text(statistics, "m_lblHeroClass"));
			Assert.Equal("04", EndOfMatchSession.Text(statistics, "m_lblHeroKills"));
			Assert.Equal("01", EndOfMatchSession.Text(statistics, "m_lblHeroDeaths"));
			Assert.Equal("4.0", EndOfMatchSession.Text(statistics, "m_lblHeroKillDeathRatio"));
			Assert.Equal("STANDARD ASSAULT RIFLE", EndOfMatchSession.Text(statistics, "m_lblHeroWeapon"));
			Assert.Equal("01", EndOfMatchSession.Text(statistics, "m_lblDoubleKills"));
			Assert.Equal("01", EndOfMatchSession.Text(statistics, "m_lblTripleKills"));
			Assert.Equal("01", EndOfMatchSession.Text(statistics, "m_lblMultiKills"));
			// One hero played: nothing to page through.
			Assert.False(EndOfMatchSession.Part<Transform>(statistics, "m_btnNext").gameObject.activeSelf);
			Assert.False(EndOfMatchSession.Part<Transform>(statistics, "m_btnPrevious").gameObject.activeSelf);
			errors.AssertNone();
		}
	}

	[Fact]
	public void WithNoHeroPlayedTheFirstMatchEndGoesStraightToTheRewardsOfTheFirstHero()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(false))
		{
			session.EndMatch();
			using (ErrorLog errors = new ErrorLog())
			{
				EndGameRewardsView rewards = ToRewards(session, false);

				Assert.Empty(BaseGameMode.GameEndData.heroStatistics);
				Assert.False(session.EndView<EndBoardRewardsView>(BallisticUI.ViewPath.EndBoardRewards).IsVisible);
				Assert.True(rewards.IsVisible);
				Assert.Equal("Vanguard", rewards.ClassNameLabel.text);
				Assert.Equal("0", rewards.XPWithoutBoostLabel1.text);
				Assert.Equal("50", rewards.CreditsWithoutBoostLabel1.text);
				Assert.Equal("125", rewards.CreditsWithBoostLabel1.text);
				Assert.Equal("1", rewards.CurrentLevelLabel.text);
				Assert.Equal("1000", rewards.NextLevelLabel.text);
				Assert.False(rewards.LevelUpObject.activeSelf);
				Assert.False(rewards.SkillPointsObject.activeSelf);
				errors.AssertNone();
			}
		}
	}

	#endregion

	#region End-of-match lockboxes

	[Fact]
	public void TheLockboxCardCountsTheMatchsPointsAFullCardUnlocksItsLockboxWithThemAndTheOtherCardsFollowTheClaim()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(true))
		{
			session.Fight(4);
			session.EndMatch();
			using (ErrorLog errors = new ErrorLog())
			{
				EndLockboxesView lockboxes = ToLockboxes(session, true);
				LockboxPopupView popup = session.EndView<LockboxPopupView>(BallisticUI.ViewPath.LockboxPopupView);

				// 40 lockbox points before, 125 from the match: the advanced card fills from 40 to its price, 100.
				Assert.Equal("125", EndOfMatchSession.Text(lockboxes, "m_matchPointsLabel"));
				LockboxCardComponent advanced = lockboxes.GetComponentsInChildren<LockboxCardComponent>()[0];
				Assert.Equal(" / 100", EndOfMatchSession.Text(advanced, "m_neededScoreLabel"));
				Assert.True(Host.StepUntil(() => popup.IsVisible, 120));
				// The box's prizes: the temporary one's period reads as a text.
				string[] prizes = popup.GetComponentsInChildren<LockboxPrizeComponent>().Select(p_prize => InMatch.Field<LockboxPrizeComponent.GenericPrizeHolder>(p_prize, "m_commonPrize").ItemName.text).ToArray();
				Assert.Contains("XP boost - Unlock for a limited time", prizes);
				Assert.Equal("100", EndOfMatchSession.Text(advanced, "m_currentScoreLabel"));
				Assert.True(EndOfMatchSession.Part<Transform>(advanced, "m_unlocked").gameObject.activeSelf);

				// The lockbox is bought with the points, and opens.
				Assert.True(Host.StepUntil(() => session.PlatformRequests(PlatformManager.Action.ItemPurchase).Count == 1, 30));
				EsObject purchase = session.PlatformRequests(PlatformManager.Action.ItemPurchase)[0];
				Assert.Contains("advanced", purchase.ToString());
				Assert.True(Host.StepUntil(() => UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.LockboxCurrency1) == 65, 60));
				Assert.True(Host.StepUntil(() => EndOfMatchSession.Part<Transform>(popup, "m_claimComponents").gameObject.activeSelf, 60));

				// Its prize claimed, the popup goes (no open-again for a box of points); the elite and the legendary
				// cards follow, then each card offers its box.
				Player.Click(popup, "m_claimComponents/claim");
				Assert.True(Host.StepUntil(() => !popup.IsVisible, 30));
				Assert.True(Host.StepUntil(() => EndOfMatchSession.Part<Transform>(advanced, "buy").gameObject.activeSelf, 240));
				LockboxCardComponent[] cards = lockboxes.GetComponentsInChildren<LockboxCardComponent>();
				Assert.Equal(new[] { "type1", "type2", "type3" }, cards.Select(p_card => ShownType(p_card)).ToArray());
				Assert.Equal("65", EndOfMatchSession.Text(advanced, "m_currentScoreLabel"));
				errors.AssertNone();
			}
		}
	}

	[Fact]
	public void BuyOnALockboxCardOffersItEarlyForThePriceCutByThePointsHeldAndChargesThatInPlatinum()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(true))
		{
			// 400 platinum in the wallet the match's end brings.
			EsObject profile = session.Server.PlayerProfile(PlatformLaunch.PlayerGukey);
			long[] wallet = profile.getLongArray("u");
			wallet[1] = 400;
			profile.setLongArray("u", wallet);
			session.EndMatch();
			using (ErrorLog errors = new ErrorLog())
			{
				EndLockboxesView lockboxes = ToLockboxes(session, false);
				LockboxPopupView popup = session.EndView<LockboxPopupView>(BallisticUI.ViewPath.LockboxPopupView);
				Assert.True(Host.StepUntil(() => lockboxes.GetComponentsInChildren<LockboxCardComponent>().Length == 3, 120));
				LockboxCardComponent advanced = lockboxes.GetComponentsInChildren<LockboxCardComponent>()[0];
				Assert.True(Host.StepUntil(() => EndOfMatchSession.Part<Transform>(advanced, "buy").gameObject.activeSelf, 240));

				// No points from the match: 40 of 100, the early price of 500 credits cut by 40%.
				Assert.Equal("0", EndOfMatchSession.Text(lockboxes, "m_matchPointsLabel"));
				Assert.Equal("40", EndOfMatchSession.Text(advanced, "m_currentScoreLabel"));
				Assert.Equal("300", EndOfMatchSession.Text(advanced, "m_bpPriceLabel"));
				Assert.False(popup.IsVisible);

				Player.Click(advanced, "buy");
				Assert.True(popup.IsVisible);
				Assert.Equal("300", EndOfMatchSession.Text(popup, "m_defaultBuyButtons/price"));
				Player.Click(popup, "m_defaultBuyButtons/platinum");

				// Charged the price shown, in platinum; the points are used up and the box opens.
				Assert.True(Host.StepUntil(() => session.PlatformRequests(PlatformManager.Action.EarlyLockboxPurchase).Count == 1, 30));
				Assert.Contains("advanced", session.PlatformRequests(PlatformManager.Action.EarlyLockboxPurchase)[0].ToString());
				Assert.True(Host.StepUntil(() => UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.Platinum) == 100, 60));
				Assert.Equal(0, UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.LockboxCurrency1));
				Assert.True(Host.StepUntil(() => session.PlatformRequests(PlatformManager.Action.OpenLockbox).Count == 1, 60));
				Assert.True(Host.StepUntil(() => EndOfMatchSession.Part<Transform>(popup, "m_claimComponents").gameObject.activeSelf, 60));
				errors.AssertNone();
			}
		}
	}

	#endregion

	#region Post-match menu

	[Fact]
	public void PlayAgainAsksForTheQueuedGameAgainAndLoadsIt()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(false))
		{
			session.EndMatch();
			using (ErrorLog errors = new ErrorLog())
			{
				MenuMatchResultsView menu = session.EndView<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults);
				Assert.Equal("NEXT MATCH", EndOfMatchSession.Text(menu, "m_lblPlayAgain"));
				Assert.Equal("MATCH RESULTS", EndOfMatchSession.Text(menu, "m_lblMatchResults"));
				Assert.Equal("QUIT MATCH", EndOfMatchSession.Text(menu, "m_lblQuit"));
				// The results menu left the match's room.
				Assert.False(NetworkManager.networkManager.roomController.IsConnectedToRoom);
				int requests = GameRequests(session, 0).Count;

				Player.Click(menu, "play_again");

				Assert.True(Host.StepUntil(() => GameController.gameController != null && GameController.gameController.gameMode != null && GameController.gameController.gameMode.state == GameModeState.Ready, 600));
				List<EsObject> asked = GameRequests(session, 0);
				Assert.Equal(requests + 1, asked.Count);
				Assert.Equal((byte)GameMap.SUNNSQUARE_MALL, asked[asked.Count - 1].getByte("c"));
				Assert.Equal((byte)GameModeType.TeamDeathMatch, asked[asked.Count - 1].getByte("b"));
				Assert.Equal("sunnsquare_mall", Application.loadedLevelName);
				errors.AssertNone();
			}
		}
	}

	[Fact]
	public void PlayAgainAfterAnEventsMatchAsksForTheSameEventAndInAPartyOpensThePartyLobby()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(false, true))
		{
			session.EndMatch();
			MenuMatchResultsView menu = session.EndView<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults);
			int requests = GameRequests(session, 1).Count;

			using (ErrorLog errors = new ErrorLog())
			{
				Player.Click(menu, "play_again");
				Assert.True(Host.StepUntil(() => GameRequests(session, 1).Count == requests + 1, 60));
				Assert.Equal(EndOfMatchSession.EVENT, GameRequests(session, 1)[requests].getInteger("e"));
				errors.AssertNone();
			}
		}
		// In a party (its match played as a member): the party's lobby, no game asked for.
		using (EndOfMatchSession session = EndOfMatchSession.InPartyMatch())
		{
			session.EndMatch();
			MenuMatchResultsView menu = session.EndView<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults);
			InviteFriendsModal lobby = session.EndView<InviteFriendsModal>(BallisticModal.ModalPath.InviteFriends);
			Assert.True(PartyServices.Instance.HasParty);
			Assert.False(lobby.IsVisible);
			int requests = GameRequests(session, 0).Count;

			using (ErrorLog errors = new ErrorLog())
			{
				Player.Click(menu, "play_again");
				Host.Step(30);
				Assert.True(lobby.IsVisible);
				Assert.Equal(requests, GameRequests(session, 0).Count);
				errors.AssertNone();
			}
		}
	}

	[Fact]
	public void QuitGoesBackToTheMenuWhereTheNextGameStarts()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(false))
		{
			session.EndMatch();
			using (ErrorLog errors = new ErrorLog())
			{
				Player.Click(session.EndView<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults), "quit");

				Assert.True(Host.StepUntil(() => Application.loadedLevelName == "1_menu" && QCApplication.Instance.UI.MainMenu != null && QCApplication.Instance.UI.MainMenu.IsVisible, 600));
				Assert.False(NetworkManager.networkManager.roomController.IsConnectedToRoom);

				Player.Click(GameObject.Find("UI_Menu").transform.Find(BallisticUI.ViewPath.MainMenu), "play_button");
				Assert.True(Host.StepUntil(() => GameController.gameController != null && GameController.gameController.gameMode != null && GameController.gameController.gameMode.state == GameModeState.Ready, 600));
				Assert.Equal("sunnsquare_mall", Application.loadedLevelName);
				errors.AssertNone();
			}
		}
	}

	[Fact]
	public void QuitInAPartyLeavesItAsAMemberAndDisbandsItAsItsOwner()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InPartyMatch())
		{
			session.EndMatch();
			using (ErrorLog errors = new ErrorLog())
			{
				MenuMatchResultsView menu = session.EndView<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults);
				Assert.Equal("GO TO LOBBY", EndOfMatchSession.Text(menu, "m_lblPlayAgain"));

				// A member of the party quits: it leaves the party, the menu turns solo.
				Player.Click(menu, "quit");
				Assert.True(Host.StepUntil(() => !PartyServices.Instance.HasParty, 30));
				Assert.Equal("NEXT MATCH", EndOfMatchSession.Text(menu, "m_lblPlayAgain"));
				Assert.Equal("QUIT MATCH", EndOfMatchSession.Text(menu, "m_lblQuit"));
				Assert.Equal("3_end_game", Application.loadedLevelName);

				// The owner of a party disbands it. (A player owns a party once it invites an online friend from the party
				// lobby, which makes it as here; the friend's presence takes the chat, which this match has not.)
				PartyServices.Instance.Create();
				Assert.True(Host.StepUntil(() => PartyServices.Instance.HasParty && PartyServices.Instance.IsOwner, 30));
				Player.Click(menu, "quit");
				Assert.True(Host.StepUntil(() => !PartyServices.Instance.HasParty, 30));
				Assert.Equal("3_end_game", Application.loadedLevelName);
				errors.AssertNone();
			}
		}
	}

	[Fact]
	public void ShopOpensTheShopOnItsLockboxes()
	{
		using (EndOfMatchSession session = EndOfMatchSession.InMatch(false))
		{
			session.EndMatch();
			using (ErrorLog errors = new ErrorLog())
			{
				Player.Click(session.EndView<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults), "shop");

				ShopScreenView shop = session.EndView<ShopScreenView>(BallisticUI.ViewPath.ShopView);
				Assert.True(shop.IsVisible);
				Assert.Equal(ShopType.Lockboxes, shop.GetCurrentType());
				Assert.True(EndOfMatchSession.Part<UIButtonMultiTarget>(shop, "tabs/lockboxes_tab").IsToggleActive);
				errors.AssertNone();
			}
		}
	}

	#endregion

	#region Helpers

	/// <summary>A click on the scoreboard: the first match's end comes once the scoreboard is gone.</summary>
	private static FinishFirstMatchView ToFirstMatchEnd(EndOfMatchSession p_session)
	{
		Player.Click(p_session.Scoreboard, "m_clickToContinueCollider");
		FinishFirstMatchView l_end = p_session.EndView<FinishFirstMatchView>(OnBoardingUI.ViewPath.FinishFirstMatchView);
		Assert.True(Host.StepUntil(() => l_end.IsVisible, 60));
		return l_end;
	}

	/// <summary>
	/// Clicks through the end screens to the card rewards (the scoreboard, Continue on the first match's end); with
	/// p_levelUp the card's bar fills through its level-up.
	/// </summary>
	private static EndBoardRewardsView ToCardRewards(EndOfMatchSession p_session, bool p_levelUp)
	{
		Player.Click(ToFirstMatchEnd(p_session), "continue");
		EndBoardRewardsView l_cards = p_session.EndView<EndBoardRewardsView>(BallisticUI.ViewPath.EndBoardRewards);
		if (p_levelUp)
		{
			UISlider l_bar = EndOfMatchSession.Part<UISlider>(l_cards.Cards[0], "m_newXPScroll");
			Assert.True(Host.StepUntil(() => l_bar.sliderValue == 1f, 120));
		}
		Assert.True(Host.StepUntil(() => l_cards.ClickToContinue.activeSelf, 120));
		return l_cards;
	}

	/// <summary>Clicks through the end screens to the lockboxes: the card rewards, a click on them, the lockbox tour's Continue.</summary>
	private static EndLockboxesView ToLockboxes(EndOfMatchSession p_session, bool p_levelUp)
	{
		Player.Click(ToCardRewards(p_session, p_levelUp).ClickToContinueCollider.transform);
		Player.Click(p_session.EndView<OnBoardingLockboxView>(OnBoardingUI.ViewPath.LockboxView), "continue");
		EndLockboxesView l_lockboxes = p_session.EndView<EndLockboxesView>(BallisticUI.ViewPath.EndLockboxesView);
		Assert.True(l_lockboxes.IsVisible);
		return l_lockboxes;
	}

	/// <summary>
	/// Clicks through the end screens to the rewards: with a hero played (four kills) the card rewards and the lockboxes
	/// (the box the match's points unlock claimed, Continue once the cards are done), then the first class level-up
	/// tour; with none, the scoreboard and Continue on the first match's end lead there.
	/// </summary>
	private static EndGameRewardsView ToRewards(EndOfMatchSession p_session, bool p_heroPlayed)
	{
		if (p_heroPlayed)
		{
			EndLockboxesView l_lockboxes = ToLockboxes(p_session, true);
			LockboxPopupView l_popup = p_session.EndView<LockboxPopupView>(BallisticUI.ViewPath.LockboxPopupView);
			Assert.True(Host.StepUntil(() => EndOfMatchSession.Part<Transform>(l_popup, "m_claimComponents").gameObject.activeInHierarchy, 300));
			Player.Click(l_popup, "m_claimComponents/claim");
			Assert.True(Host.StepUntil(() => EndOfMatchSession.Part<Transform>(l_lockboxes, "continue").gameObject.activeSelf, 600));
			Player.Click(l_lockboxes, "continue");
			Player.Click(p_session.EndView<FirstClassLevelUpView>(OnBoardingUI.ViewPath.FirstClassLevelUpView), "continue");
		}
		else
		{
			Player.Click(ToFirstMatchEnd(p_session), "continue");
		}
		EndGameRewardsView l_rewards = p_session.EndView<EndGameRewardsView>(BallisticUI.ViewPath.EndGameRewardsView);
		Assert.True(Host.StepUntil(() => l_rewards.IsVisible, 30));
		return l_rewards;
	}

	/// <summary>Back home on the hero menu: the hero's screens go and the rewards come in again.</summary>
	private static void BackToRewards(EndOfMatchSession p_session)
	{
		EndGameRewardsView l_rewards = p_session.EndView<EndGameRewardsView>(BallisticUI.ViewPath.EndGameRewardsView);
		Player.Click(p_session.EndView<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu), "m_goBackToMain");
		Assert.True(Host.StepUntil(() => l_rewards.IsVisible, 30));
		Host.Step(30);
	}

	/// <summary>The lockbox type's picture a lockbox card shows (type1 advanced .. type3 legendary).</summary>
	private static string ShownType(LockboxCardComponent p_card)
	{
		foreach (Transform l_child in p_card.transform)
		{
			if (l_child.name.StartsWith("type") && l_child.gameObject.activeSelf)
			{
				return l_child.name;
			}
		}
		return null;
	}

	private static SoldierButton Soldier(EndGameRewardsView p_rewards, HeroClass p_hero)
	{
		return EndOfMatchSession.Part<SoldierButton>(p_rewards, "soldiers/" + p_hero);
	}

	/// <summary>The game requests (node controller "BNC": 0 a map and mode, 1 an event's game) the server received.</summary>
	private static List<EsObject> GameRequests(EndOfMatchSession p_session, byte p_action)
	{
		List<EsObject> l_found = new List<EsObject>();
		foreach (PluginRequest l_request in new List<PluginRequest>(p_session.Server.PluginRequests))
		{
			if (l_request.PluginName == "BNC" && l_request.Parameters.getByte("a") == p_action)
			{
				l_found.Add(l_request.Parameters);
			}
		}
		return l_found;
	}

	private static EsObject Party(PartyRequestType p_request)
	{
		EsObject l_request = new EsObject();
		l_request.setByte("a", (byte)p_request);
		return l_request;
	}

	#endregion
}
