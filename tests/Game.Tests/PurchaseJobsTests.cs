// Job tests of the purchase-side menu screens, run from the program's first scene.
using System;
using System.Collections.Generic;
using System.Linq;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using Xunit;

/// <summary>
/// Main menu and meta screens: the purchase modals, lockboxes, special offers and banners, the
/// tournament, the season event, the XP transfer, career stats and the rating leaderboard, rental expiry and the
/// subscription. Each runs in the menu reached from the first scene (BootSession, the scenes as Scenes builds them)
/// against the game server, platform and page stand-ins, with no error logged; purchases the wallet cannot pay go to
/// the page's paywall, unpaid.
/// </summary>
public class PurchaseJobsTests
{
	#region Purchase modals

	[Fact]
	public void AHeroBoughtInTheShopIsChargedByTheServerAndConfirmedWithItsLines()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			PurchaseScreens.Wallet(l_session.Server, 1000, 300);
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				UnifiedPurchaseModal l_modal = PurchaseScreens.View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
				ShopScreenView l_shop = Shop();

				// The heroes' tab: the marksman's card.
				Player.Click(l_shop, "tabs/heroes_tab");
				Player.Click(ShopCards(l_shop, "heroes")[0], "buy");

				Assert.True(l_modal.IsVisible);
				Assert.Equal(new[] { "left_hero" }, ShownPanels(l_modal));
				Assert.Equal("300", Label(l_modal, "m_fundsBpLabel"));
				List<UnifiedPurchaseListComponent> l_rows = PurchaseScreens.Rows(l_modal);
				// Platinum first, then credits.
				Assert.Equal(new[] { "bp 200", "credits 2,000" }, l_rows.Select(PurchaseScreens.Price).ToArray());

				PurchaseScreens.Click(l_rows[0]);

				Assert.True(Host.StepUntil(() => PurchaseScreens.Field<UnifiedConfirmationComponent>(l_modal, "m_confirmation").gameObject.activeSelf, 60));
				Assert.Equal(new[] { "The hero is yours.", "Find it in your army." }, ConfirmationLines(l_modal));
				Assert.False(l_modal.transform.Find("m_goError").gameObject.activeSelf);
				Assert.Equal(100L, Profile(l_session).getLongArray("u")[1]);
				Assert.True(Host.StepUntil(() => Label(l_modal, "m_fundsBpLabel") == "100", 60));
				Assert.True(Host.StepUntil(() => PlayerItemUtils.HasHero(HeroClass.Marksman), 60));
				// Continue closes the purchase.
				Player.Click(l_modal, "m_confirmation/continue");
				Host.Step(30);
				Assert.False(l_modal.IsVisible);
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void APriceTheWalletCannotPayOpensTheUnpaidPaywallAndNoRequestGoesOut()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				UnifiedPurchaseModal l_modal = PurchaseScreens.View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
				// The shop's weapons of the elite quality (picked by the filter's arrows): the elite rifle's buy.
				PurchaseScreens.BuyEliteRifle(Shop());
				List<UnifiedPurchaseListComponent> l_rows = PurchaseScreens.Rows(l_modal);
				int l_calls = PlatformLaunch.Page.Calls.Count;

				// 80 platinum against 50.
				PurchaseScreens.Click(l_rows[0]);
				Host.Step(5);

				Assert.Equal("RG.openPaywall", PlatformLaunch.Page.Calls[l_calls].Function);
				Assert.True(l_modal.transform.Find("m_goError").gameObject.activeSelf);
				Assert.Equal(0, Requests(l_session, PlatformManager.Action.ItemPurchase));
				Assert.Equal(50L, Profile(l_session).getLongArray("u")[1]);
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void ALevelUpBoughtFromTheOverviewIsPricedByTheHerosLevelAndContinueOffersTheNext()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			PurchaseScreens.Wallet(l_session.Server, 1000, 200);
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				UnifiedPurchaseModal l_modal = PurchaseScreens.View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);

				// The vanguard's overview: its level's buy button.
				Player.Click(Overview(HeroClass.Vanguard), "m_heroLevelContainer/buy_level");

				Assert.Equal(new[] { "left_levelup" }, ShownPanels(l_modal));
				Assert.Equal(new[] { "bp 5" }, PurchaseScreens.Rows(l_modal).Select(PurchaseScreens.Price).ToArray());
				PurchaseScreens.Click(PurchaseScreens.Rows(l_modal)[0]);
				Assert.True(Host.StepUntil(() => PurchaseScreens.Field<UnifiedConfirmationComponent>(l_modal, "m_confirmation").gameObject.activeSelf, 60));
				Assert.Equal(new[] { "Your hero went up a level.", "New weapons and skills may be waiting." }, ConfirmationLines(l_modal));
				Assert.True(Host.StepUntil(() => ((PlayerHero)PlayerItemContainer.Instance.GetPlayerItem("hero-1")).Level == 2, 60));
				Assert.Equal(195L, Profile(l_session).getLongArray("u")[1]);

				// Continue offers the next level, at its price; cancel closes the purchase.
				Player.Click(l_modal, "m_confirmation/continue");
				Assert.True(l_modal.IsVisible);
				Assert.Equal(new[] { "bp 10" }, PurchaseScreens.Rows(l_modal).Select(PurchaseScreens.Price).ToArray());
				Player.Click(l_modal, "m_goCancelButton");
				Host.Step(30);
				Assert.False(l_modal.IsVisible);
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Lockboxes

	[Fact]
	public void AShopLockboxBoughtWithCreditsOpensIntoAPrizeIsClaimedOpenedAgainAndClosed()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				LockboxPopupView l_popup = PurchaseScreens.View<LockboxPopupView>(BallisticUI.ViewPath.LockboxPopupView);
				string[] l_drops = { "ar_elite", "vanguard_urban", "vanguard_helmet", "xpboost" };

				// The shop opens on its lockboxes: the advanced one's card.
				Player.Click(ShopCards(Shop(), "lockboxes")[0], "buy");

				// The store screen: the box sells for credits.
				Assert.True(l_popup.IsVisible);
				Assert.True(Child(l_popup, "m_defaultBuyButtons").activeSelf);
				Assert.Equal("500", Label(l_popup, "m_defaultBuyButtons/price"));
				Assert.False(Child(l_popup, "m_defaultBuyButtons/platinum").activeSelf);
				Player.Click(l_popup, "m_defaultBuyButtons/credits");

				// Bought, then opened as soon as the item sync brings it; the prize shows on the box, then the claim.
				Assert.True(Host.StepUntil(() => Requests(l_session, PlatformManager.Action.OpenLockbox) == 1, 60));
				Assert.True(Host.StepUntil(() => l_drops.Any(p_drop => PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerItem>(p_drop).Count > 0), 60));
				Assert.Equal(500L, Profile(l_session).getLongArray("u")[0]);
				Assert.True(Host.StepUntil(() => Label(l_popup, "m_weaponPrizeNameLabel") != string.Empty || Label(l_popup, "m_genericPrizeLabel") != string.Empty, 60));
				Assert.Empty(l_session.Server.PlayerItems(PlatformLaunch.PlayerGukey).FindAll(p_item => p_item.getByte("a") == (byte)PlayerItemType.PlayerLockbox));
				Assert.True(Host.StepUntil(() => Child(l_popup, "m_claimComponents").activeSelf, 5));

				// The claim: the open-again offer, for credits; opened again, its prize is claimed too.
				Player.Click(l_popup, "m_claimComponents/claim");
				Assert.True(Host.StepUntil(() => Child(l_popup, "m_openAgain").activeSelf, 5));
				Assert.Equal("500", Label(l_popup, "m_openAgain/price"));
				Player.Click(l_popup, "m_openAgain/credits");
				Assert.True(Host.StepUntil(() => Requests(l_session, PlatformManager.Action.OpenLockbox) == 2, 60));
				Assert.True(Host.StepUntil(() => Child(l_popup, "m_claimComponents").activeSelf, 60));
				Assert.Equal(0L, Profile(l_session).getLongArray("u")[0]);
				Player.Click(l_popup, "m_claimComponents/claim");

				// Closing the offer: the box goes out, then the popup.
				Assert.True(Host.StepUntil(() => Child(l_popup, "m_openAgain").activeSelf, 5));
				Player.Click(l_popup, "m_openAgain/close");
				Assert.True(Host.StepUntil(() => !l_popup.IsVisible, 30));
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void TheListsCardCutsTheEarlyPriceByThePointsHeldAndAnEarlyPurchaseIsChargedThatInPlatinumAndOpensTheBox()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			PurchaseScreens.Wallet(l_session.Server, 1000, 400);
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				LockboxPopupView l_popup = PurchaseScreens.View<LockboxPopupView>(BallisticUI.ViewPath.LockboxPopupView);
				LockboxScreenView l_list = PurchaseScreens.View<LockboxScreenView>(BallisticUI.ViewPath.LockboxView);

				// The lockboxes' tab of the notifications panel.
				Notifications("lockboxes_tab");
				Host.Step();

				// A card per lockbox; the advanced one's: 40 of the 100 lockbox points held, so 60% of the 500 credits early.
				List<LockboxListItemTemplate> l_cards = Cards(l_list);
				Assert.Equal(3, l_cards.Count);
				l_cards = l_cards.FindAll(p_card => Label(p_card, "m_name") == NGUILocalization.Localize("lockbox_type_advanced"));
				Assert.Equal("40", Label(l_cards[0], "m_currentPoints"));
				Assert.Equal("100", Label(l_cards[0], "m_targetPoints"));
				Assert.Equal("300", Label(l_cards[0], "m_bpPointsPrice"));

				Player.Click(l_cards[0], "m_buyPanel");
				Assert.True(l_popup.IsVisible);
				Assert.Equal("300", Label(l_popup, "m_defaultBuyButtons/price"));

				// The early purchase: charged the price shown, in platinum; the points are used up and the box opens.
				Player.Click(l_popup, "m_defaultBuyButtons/platinum");
				Assert.True(Host.StepUntil(() => Requests(l_session, PlatformManager.Action.OpenLockbox) == 1, 60));
				EsObject l_request = l_session.Server.PluginRequests.Single(p_request => p_request.PluginName == "U" && p_request.Parameters.getByte("a") == (byte)PlatformManager.Action.EarlyLockboxPurchase).Parameters;
				Assert.Equal("advanced", l_request.getString("i"));
				Assert.Equal((byte)InGameCurrency.LockboxCurrency1, l_request.getByte("lc"));
				Assert.Equal((byte)InGameCurrency.Platinum, l_request.getByte("c"));
				Assert.Equal(new[] { 1000L, 100L, 0L }, Profile(l_session).getLongArray("u").Take(3).ToArray());
				Assert.True(Host.StepUntil(() => Child(l_popup, "m_claimComponents").activeSelf, 60));
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Special offers and banners

	[Fact]
	public void TheHomeScreensOffersAreTheFeaturedItemsThePlayerLacksTheirBuyGoesToTheirPurchaseAndInviteGoesToThePage()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			PurchaseScreens.Wallet(l_session.Server, 1000, 200);
			// Featured: a weapon, a lockbox, a skin the player lacks, and the standard rifle the player has.
			PurchaseScreens.FeaturedOnHomeScreen(l_session.Server, "ar_elite", "advanced", "vanguard_urban", "ar_standard");
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				UnifiedPurchaseModal l_purchase = PurchaseScreens.View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
				LockboxPopupView l_popup = PurchaseScreens.View<LockboxPopupView>(BallisticUI.ViewPath.LockboxPopupView);
				Branevia.Ballistic.Presentation.View.SpecialOffersView l_offers = PurchaseScreens.View<Branevia.Ballistic.Presentation.View.SpecialOffersView>(BallisticUI.ViewPath.SpecialOffersView);

				Player.Click(PurchaseScreens.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "special_offers_button");

				// The elite rifle, the urban skin, and the advanced lockbox, whose rare prize (the elite rifle) makes it a
				// weapon's card without the buy or rent line.
				Assert.True(Host.StepUntil(() => Offers(l_offers).Count == 3, 60));
				Assert.Equal(new[] { "ShopScreenSkinCard", "ShopScreenWeaponCard", "ShopScreenWeaponCard" }, Offers(l_offers).Select(p_card => p_card.GetType().Name).OrderBy(p_name => p_name).ToArray());
				ShopScreenCard l_lockbox = Offers(l_offers).Single(p_card => p_card is ShopScreenWeaponCard && !Child(p_card, "m_lblBuyOrRent").activeSelf);
				ShopScreenCard l_weapon = Offers(l_offers).Single(p_card => p_card is ShopScreenWeaponCard && p_card != l_lockbox);
				// The boosts below, whatever their feature.
				Assert.Single(Copies<BoostComponentItem>(PurchaseScreens.Field<UIGrid>(l_offers, "m_bottomArea").transform));

				// The lockbox's buy: the lockbox popup's store.
				Player.Click(l_lockbox, "buy");
				Assert.True(l_popup.IsVisible);
				Assert.True(Child(l_popup, "m_defaultBuyButtons").activeSelf);
				Player.Click(l_popup, "m_defaultBuyButtons/close");
				Assert.True(Host.StepUntil(() => !l_popup.IsVisible, 30));

				// The weapon's buy: its purchase; bought, neither it nor the lockbox for it is offered any more.
				Player.Click(l_weapon, "buy");
				Assert.True(l_purchase.IsVisible);
				Assert.Equal(new[] { "left_weapon" }, ShownPanels(l_purchase));
				PurchaseScreens.Click(PurchaseScreens.Rows(l_purchase)[0]);
				Assert.True(Host.StepUntil(() => Offers(l_offers).Count == 1, 60));
				Assert.IsType<ShopScreenSkinCard>(Offers(l_offers)[0]);

				// No event runs: buy tickets still brings the ticket pack's purchase, cancelled.
				Player.Click(l_offers, "buy_tickets");
				Assert.Equal(new[] { "left_seasoneventtoken" }, ShownPanels(l_purchase));
				Assert.Equal(new[] { "bp 10" }, PurchaseScreens.Rows(l_purchase).Select(PurchaseScreens.Price).ToArray());
				Player.Click(l_purchase, "m_goCancelButton");

				int l_calls = PlatformLaunch.Page.Calls.Count;
				Player.Click(l_offers, "invite_friends");
				Assert.Equal("RG.social.openInviteFriends", PlatformLaunch.Page.Calls[l_calls].Function);
				Player.Click(l_offers, "close");
				Assert.True(Host.StepUntil(() => !l_offers.IsVisible, 30));

				// Their shop button: the shop instead of the offers.
				Player.Click(PurchaseScreens.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "special_offers_button");
				Player.Click(l_offers, "shop");
				Assert.True(Host.StepUntil(() => QCApplication.Instance.UI.Shop.IsVisible && !l_offers.IsVisible, 30));
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void AHomeScreenBannerIsDownloadedForItsLocationAndAnotherLanguageWithoutItFallsBackToEnglish()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			PurchaseScreens.HomeScreenBanner(l_session.Server);
			Assert.True(l_session.BootToHome());
			Branevia.Ballistic.Presentation.Marketing.Component.BannerComponent l_banner = PurchaseScreens.View<Branevia.Ballistic.Presentation.Marketing.Component.BannerComponent>(BallisticUI.ViewPath.MainMenu + "/top_banner");
			UITexture l_texture = l_banner.GetComponent<UITexture>();

			// The player's language's banner (dynamic_banner/en_us/game_loading.jpg): the frame instead of the art.
			using (ErrorLog l_errors = new ErrorLog())
			{
				Assert.True(Host.StepUntil(() => l_texture.enabled, 60));
				Assert.NotNull(l_texture.mainTexture);
				Assert.True(Child(l_banner, "frame").activeSelf);
				Assert.False(Child(l_banner, "art").activeSelf);
				l_errors.AssertNone();
			}

			// German (the settings' next language) has no banner (nor a language file): the English one is downloaded
			// again for it.
			Texture l_english = l_texture.mainTexture;
			Player.Click(PurchaseScreens.View<UtilityBarView>(BallisticUI.ViewPath.UtilityBar), "settings_button");
			Player.Click(PurchaseScreens.View<SettingsView>(BallisticUI.ViewPath.SettingsView), "m_languagePanel/m_rightButton");
			Assert.Equal("de_DE", NGUILocalization.instance.currentLanguage);
			Assert.True(Host.StepUntil(() => l_texture.mainTexture != l_english, 60));
			Assert.True(l_texture.enabled);
		}
	}

	#endregion

	#region Tournament

	[Fact]
	public void TheTournamentShowsTheRegionsRunningScheduleAndRequirementsAndJoinAsksForTheEventsGame()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				TournamentModal l_modal = PurchaseScreens.View<TournamentModal>(BallisticModal.ModalPath.Tournament);
				// The schedule is read on the server's clock.
				Assert.True(BootSession.StepForRealTime(() => NetworkManager.networkManager.clock.LockedInServerTime, 5000));

				Player.Click(PurchaseScreens.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "tournament_button");
				Host.Step();

				Assert.True(l_modal.IsVisible);
				Assert.True(Child(l_modal, "m_goEventHappening").activeSelf);
				Assert.False(Child(l_modal, "m_goNoEventsNow").activeSelf);
				// The running time slot of the player's region, ending in 2100: its countdown runs.
				List<TournamentHeaderComponent> l_headers = Copies<TournamentHeaderComponent>(PurchaseScreens.Field<UIGrid>(l_modal, "m_grid").transform);
				Assert.Single(l_headers);
				Assert.Matches("^\\d+ : \\d\\d : \\d\\d$", Label(l_headers[0], "m_time"));
				// The level range and the rating range are listed; the player's vanguard (level 1) qualifies.
				Assert.Equal(2, Label(l_modal, "m_requirements").Split('\n').Length);
				BracketListComponent l_heroes = PurchaseScreens.Field<BracketListComponent>(l_modal, "m_levelComponent");
				Assert.Equal(new[] { "1_vanguard" }, l_heroes.ListOfHeroes.Select(p_row => p_row.name).ToArray());
				Assert.DoesNotContain(l_modal.GetComponentsInChildren<UILabel>(), p_label => p_label.text == "Level 0 - 0");
				UIButtonMultiTarget l_join = PurchaseScreens.Field<UIButtonMultiTarget>(l_modal, "m_button");
				Assert.True(l_join.isEnabled);

				Player.Click(l_join.transform);

				Assert.True(Host.StepUntil(() => l_session.Server.PluginRequests.Any(p_request => p_request.PluginName == "BNC" && p_request.Parameters.getByte("a") == 1), 120));
				Assert.Equal(1, l_session.Server.PluginRequests.Last(p_request => p_request.PluginName == "BNC" && p_request.Parameters.getByte("a") == 1).Parameters.getInteger("e"));
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void ATournamentWithoutPrizesStillShowsItsScheduleAndJoin()
	{
		// The event settings list no prizes for the tournament.
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			PurchaseScreens.Tournament(l_session.Server).removeVariable("g");
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				TournamentModal l_modal = ShowTournament();
				Assert.Single(Copies<TournamentHeaderComponent>(PurchaseScreens.Field<UIGrid>(l_modal, "m_grid").transform));
				Assert.True(PurchaseScreens.Field<UIButtonMultiTarget>(l_modal, "m_button").isEnabled);
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void JoiningNeedsAHeroInTheLevelRangeAndARatingInRangeAndALaterSlotCountsDownToItsStart()
	{
		// The player's rating (1000) above the range.
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			PurchaseScreens.Tournament(l_session.Server).getEsObjectArray("f")[0].setInteger("b", 999);
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				TournamentModal l_modal = ShowTournament();
				Assert.True(Child(l_modal, "m_goEventHappening").activeSelf);
				Assert.False(PurchaseScreens.Field<UIButtonMultiTarget>(l_modal, "m_button").isEnabled);
				l_errors.AssertNone();
			}
		}

		// Levels 2 to 10 only: the level 1 vanguard's row offers its level up (the tier picker comes back on cancel).
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			PurchaseScreens.Tournament(l_session.Server).getEsObjectArray("e")[0].setInteger("a", 2);
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				TournamentModal l_modal = ShowTournament();
				UnifiedPurchaseModal l_purchase = PurchaseScreens.View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
				Assert.False(PurchaseScreens.Field<UIButtonMultiTarget>(l_modal, "m_button").isEnabled);

				BracketClassComponent l_vanguard = PurchaseScreens.Field<BracketListComponent>(l_modal, "m_levelComponent").ListOfHeroes[0];
				Player.Click(l_vanguard, "m_button");
				Assert.True(l_purchase.IsVisible);
				Assert.True(l_purchase.transform.Find("left_levelup/m_holder").gameObject.activeSelf);
				l_errors.AssertNone();
			}
		}

		// The region's slot starts in two hours: shown as coming, with the countdown to its start.
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			EsObject l_slot = PurchaseScreens.Tournament(l_session.Server).getEsObjectArray("b")[0];
			l_slot.setLong("b", PurchaseScreens.Now() + 2 * 3600000L + 60000L);
			l_slot.setLong("c", PurchaseScreens.Now() + 4 * 3600000L);
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				TournamentModal l_modal = ShowTournament();
				Assert.False(PurchaseScreens.Field<UIButtonMultiTarget>(l_modal, "m_button").isEnabled);
				Assert.True(Child(l_modal, "m_goTournamentBegins").activeSelf);
				Assert.Equal("02 : 01", Label(l_modal, "m_lblTournamentBeginsTime"));
				l_errors.AssertNone();
			}
		}

		// No slot in the player's region: no event now, and the wait for the next one.
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			PurchaseScreens.Tournament(l_session.Server).getEsObjectArray("b")[0].setString("a", "eu");
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				TournamentModal l_modal = ShowTournament();
				Assert.True(Child(l_modal, "m_goNoEventsNow").activeSelf);
				Assert.Empty(Copies<TournamentHeaderComponent>(PurchaseScreens.Field<UIGrid>(l_modal, "m_grid").transform));
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Season event

	[Fact]
	public void WhileTheEventRunsItsTierPickerShowsTheTicketsAndEachGetMoreTicketsOffersThePackWhoseTicketsLetTheBracketIn()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			MatchmakingScene.EventRunning(l_session.Server);
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				EventLevelSelectionModal l_picker = PurchaseScreens.View<EventLevelSelectionModal>(BallisticModal.ModalPath.EventLevelSelection);
				UnifiedPurchaseModal l_purchase = PurchaseScreens.View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
				OnBoardingEventView l_intro = PurchaseScreens.View<OnBoardingEventView>(OnBoardingUI.ViewPath.EventView);
				WalletInformationBarView l_wallet = PurchaseScreens.View<WalletInformationBarView>(BallisticUI.ViewPath.TopBar);
				Branevia.Ballistic.Presentation.View.SpecialOffersView l_offers = PurchaseScreens.View<Branevia.Ballistic.Presentation.View.SpecialOffersView>(BallisticUI.ViewPath.SpecialOffersView);

				// The wallet bar's ticket button and the special offers' buy tickets: the ticket purchase, cancelled.
				Player.Click(l_wallet, "m_goTicketPurchase");
				CancelTicketPurchase(l_purchase);
				Player.Click(PurchaseScreens.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "special_offers_button");
				Player.Click(l_offers, "buy_tickets");
				CancelTicketPurchase(l_purchase);
				Player.Click(l_offers, "close");
				Assert.True(Host.StepUntil(() => !l_offers.IsVisible, 30));

				// The home screen's tournament button, while the event runs: the event's intro, then its tier picker.
				Player.Click(PurchaseScreens.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "tournament_button");
				Host.Step();
				Assert.True(l_intro.IsVisible);
				Assert.Equal("You get 3 free tickets every day.", Label(l_intro, "how_to_enter_0"));
				// Back to the picker it was asked for on the way: no ticket, 3 daily, 2 a match, the brackets closed.
				Player.Click(l_intro, "m_btnBack");
				Host.Step();
				Assert.True(l_picker.IsVisible);
				Assert.Equal("0", Label(l_picker, "m_lblTicketAmount"));
				Assert.Equal("3 free tickets every 24 hours", Label(l_picker, "m_lblTicketFrequency"));
				Assert.Equal("2 tickets", Label(l_picker, "bracket_button_0/cost"));
				Assert.False(PurchaseScreens.Field<UIButtonMultiTarget>(l_picker, "bracket_button_0").isEnabled);
				Assert.False(PurchaseScreens.Field<UIButtonMultiTarget>(l_picker, "bracket_button_1").isEnabled);

				// More tickets: the ticket purchase, its pack bought for 10 platinum; the wallet bar shows the 5 tickets.
				Player.Click(l_picker, "get_tickets");
				Assert.False(l_picker.IsVisible);
				TicketPurchase(l_purchase);
				PurchaseScreens.Click(PurchaseScreens.Rows(l_purchase)[0]);
				Assert.True(Host.StepUntil(() => Label(l_wallet, "m_lblTickets") == "5", 60));
				Assert.Equal(40L, Profile(l_session).getLongArray("u")[1]);

				// Continue closes the purchase and brings the tier picker back: 5 tickets, the brackets open.
				Assert.True(Host.StepUntil(() => PurchaseScreens.Field<UnifiedConfirmationComponent>(l_purchase, "m_confirmation").gameObject.activeSelf, 60));
				Assert.Equal(new[] { "The tickets are yours.", "Spend them on the event's matches." }, ConfirmationLines(l_purchase));
				Player.Click(l_purchase, "m_confirmation/continue");
				Host.Step(30);
				Assert.False(l_purchase.IsVisible);
				Assert.True(l_picker.IsVisible);
				Assert.Equal("5", Label(l_picker, "m_lblTicketAmount"));
				Assert.True(PurchaseScreens.Field<UIButtonMultiTarget>(l_picker, "bracket_button_0").isEnabled);
				Assert.True(PurchaseScreens.Field<UIButtonMultiTarget>(l_picker, "bracket_button_1").isEnabled);

				// The bracket: the event's lobby, whose get more tickets button takes it out for the ticket purchase; the
				// purchase cancelled, the lobby is back.
				InviteFriendsModal l_lobby = PurchaseScreens.View<InviteFriendsModal>(BallisticModal.ModalPath.InviteFriends);
				Player.Click(l_picker, "bracket_button_0");
				Assert.True(l_lobby.IsVisible);
				Player.Click(l_lobby, "get_tickets");
				Assert.False(l_lobby.IsVisible);
				CancelTicketPurchase(l_purchase);
				Assert.True(l_lobby.IsVisible);
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void TheEventsSetShowsWhichOfItsItemsThePlayerHasAndTheWholeCollectionClosesTheBrackets()
	{
		// The urban skin of the set's two items owned.
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			MatchmakingScene.EventRunning(l_session.Server);
			l_session.Server.NewPlayerItems.Add(OwnedItem(2, "skin-2", "vanguard_urban"));
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				EventLevelSelectionModal l_picker = PurchaseScreens.View<EventLevelSelectionModal>(BallisticModal.ModalPath.EventLevelSelection);
				EventSetModal l_sets = PurchaseScreens.View<EventSetModal>(BallisticModal.ModalPath.EventSet);
				EventPicker();
				Assert.False(Child(l_picker, "completed").activeSelf);

				Player.Click(l_picker, "check_progress");
				Host.Step();

				Assert.True(l_sets.IsVisible);
				Assert.Equal("Season 1 collection", Label(l_sets, "m_lblTitle"));
				Assert.Equal("Collect every item of the set.", Label(l_sets, "m_lblCurrentSetDescription"));
				Assert.Equal(new[] { "0_season_1_set" }, Copies<EventSetButton>(PurchaseScreens.Field<UIGrid>(l_sets, "m_gridSets").transform).Select(p_set => p_set.name).ToArray());
				List<EventSetCard> l_cards = Copies<EventSetCard>(PurchaseScreens.Field<UIGrid>(l_sets, "m_gridCards").transform);
				// Named in their sorted order.
				Assert.Equal(new[] { "00_vanguard_helmet", "01_vanguard_urban" }, l_cards.Select(p_card => p_card.name).OrderBy(p_name => p_name).ToArray());
				Assert.True(Child(l_cards.Single(p_card => p_card.name.EndsWith("vanguard_urban")), "m_goCollected").activeSelf);
				Assert.False(Child(l_cards.Single(p_card => p_card.name.EndsWith("vanguard_helmet")), "m_goCollected").activeSelf);

				// Closing the sets brings the picker back.
				Player.Click(l_sets, "close");
				Assert.False(l_sets.IsVisible);
				Assert.True(l_picker.IsVisible);
				l_errors.AssertNone();
			}
		}

		// Both owned, and tickets enough: the collection is complete, the brackets stay closed.
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			MatchmakingScene.EventRunning(l_session.Server);
			l_session.Server.NewPlayerItems.Add(OwnedItem(2, "skin-2", "vanguard_urban"));
			l_session.Server.NewPlayerItems.Add(OwnedItem(8, "vanity-1", "vanguard_helmet"));
			l_session.Server.NewPlayerProfile.setByteArray("t", new byte[] { 0, 1, 2, (byte)InGameCurrency.EventToken });
			l_session.Server.NewPlayerProfile.setLongArray("u", new long[] { 1000, 50, 40, 10 });
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				EventLevelSelectionModal l_picker = PurchaseScreens.View<EventLevelSelectionModal>(BallisticModal.ModalPath.EventLevelSelection);
				EventPicker();

				Assert.Equal("10", Label(l_picker, "m_lblTicketAmount"));
				Assert.True(Child(l_picker, "completed").activeSelf);
				Assert.False(Child(l_picker, "not_completed").activeSelf);
				Assert.False(PurchaseScreens.Field<UIButtonMultiTarget>(l_picker, "bracket_button_0").isEnabled);
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region XP transfer

	[Fact]
	public void AMaxLevelHerosXPGoesToTheReceiverPickedInChargesBoughtWithPlatinumAndTheReceiverLevelsUp()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			// A vanguard at the top level (30) with 2000 XP stored, a tank of level 5 and a marksman of level 3.
			PurchaseScreens.ThirtyLevels(l_session.Server);
			MatchmakingScene.ReturningPlayer(5, 30)(l_session.Server);
			List<EsObject> l_items = l_session.Server.PlayerItems(PlatformLaunch.PlayerGukey);
			l_items.Find(p_item => p_item.getString("b") == "hero-1").setInteger("k", 2000);
			EsObject l_marksman = OwnedItem(1, "hero-3", "marksman");
			l_marksman.setInteger("j", 3);
			l_marksman.setInteger("k", 0);
			l_marksman.setInteger("l", 0);
			l_marksman.setInteger("m", 1);
			l_marksman.setString("n", "skin-3");
			l_items.Add(l_marksman);
			l_items.Add(OwnedItem(2, "skin-3", "marksman_default"));
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				XPTransferModal l_modal = PurchaseScreens.View<XPTransferModal>(BallisticModal.ModalPath.XPTransferModal);
				BuyConfirmationModal l_confirmation = PurchaseScreens.View<BuyConfirmationModal>(BallisticModal.ModalPath.BuyConfirmationModal);
				OverviewScreenView l_overview = PurchaseScreens.View<OverviewScreenView>(BallisticUI.ViewPath.HeroOverviewView);

				// The vanguard's overview: its transfer button, and the transfer's close.
				Overview(HeroClass.Vanguard);
				Player.Click(l_overview, "m_xptransferButton");
				Assert.True(l_modal.IsVisible);
				Player.Click(l_modal, "close");
				Assert.False(l_modal.IsVisible);
				Player.Click(l_overview, "m_xptransferButton");

				// The vanguard donates (500 XP a charge, a platinum each) to the tank, the marksman next, then the tank again.
				Assert.True(l_modal.IsVisible);
				Assert.Equal(new[] { "0_vanguard" }, Donors(l_modal).Select(p_row => p_row.name).ToArray());
				Assert.Equal("Tank 5", Label(l_modal, "m_lblHero") + " " + Label(l_modal, "m_lblLevel"));
				Player.Click(l_modal, "next_hero");
				Assert.Equal("Marksman 3", Label(l_modal, "m_lblHero") + " " + Label(l_modal, "m_lblLevel"));
				Player.Click(l_modal, "previous_hero");
				Assert.Equal("Tank 5", Label(l_modal, "m_lblHero") + " " + Label(l_modal, "m_lblLevel"));
				Assert.False(PurchaseScreens.Field<UIButtonMultiTarget>(l_modal, "m_buyButton").isEnabled);

				// Two charges: 1000 XP for 2 platinum, the tank shown at its next level.
				Player.Click(Donors(l_modal)[0], "m_plus");
				Player.Click(Donors(l_modal)[0], "m_plus");
				Assert.Equal("1000", Label(l_modal, "m_lblReceivedXP"));
				Assert.Equal("2", Label(l_modal, "m_lblPrice"));
				Assert.Equal("6", Label(l_modal, "m_lblLevel"));

				// Bought: the transfer goes, the confirmation comes with its title and the XP; continue closes it.
				Player.Click(l_modal, "m_buyButton");
				Assert.False(l_modal.IsVisible);
				Assert.True(Host.StepUntil(() => l_confirmation.IsVisible, 120));
				Assert.Equal("PURCHASE COMPLETE", Label(l_confirmation, "m_title"));
				Assert.Equal("1000", Label(l_confirmation, "m_xpTransferContainer/m_label"));
				EsObject l_request = l_session.Server.PluginRequests.Single(p_request => p_request.PluginName == "U" && p_request.Parameters.getByte("a") == (byte)PlatformManager.Action.ConsumableTransfer).Parameters;
				Assert.Equal(new[] { "hero-1" }, l_request.getStringArray("f"));
				Assert.Equal(new[] { 2 }, l_request.getIntegerArray("q"));
				Assert.Equal("hero-2", l_request.getString("t"));
				Assert.Equal(48L, Profile(l_session).getLongArray("u")[1]);
				Assert.True(Host.StepUntil(() => ((PlayerHero)PlayerItemContainer.Instance.GetPlayerItem("hero-2")).Level == 6, 60));
				Assert.Equal(1000, ((PlayerHero)PlayerItemContainer.Instance.GetPlayerItem("hero-1")).XP);
				Player.Click(l_confirmation, "m_btnContinueContainer/continue");
				Assert.False(l_confirmation.IsVisible);
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Career stats and rating leaderboard

	[Fact]
	public void TheStatsButtonShowsTheCareerWithTheRatingRankAndTheAveragesOfTheLastMatchesAndItsCloseTakesItOut()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			// Two matches behind: ratings 1000 and 1250 (history in 2500ths), scores 100 and 300.
			l_session.Server.NewPlayerProfile.setDoubleArray("b", new[] { 0.4, 0.5 });
			l_session.Server.NewPlayerProfile.setIntegerArray("s", new[] { 100, 300 });
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				CareerStatsView l_career = PurchaseScreens.View<CareerStatsView>(BallisticUI.ViewPath.CareerStatsView);

				Player.Click(PurchaseScreens.View<PlayerInformationScreenView>(BallisticUI.ViewPath.PlayerStats), "stats_button");

				Assert.True(l_career.IsVisible);
				Assert.Equal(UserProfile.Instance.ScreenName, Label(l_career, "m_playerName"));
				Assert.Equal("1000", Label(l_career, "m_maxLevel"));
				// Third of the five players the server ranks (1800, 1400, 1000, 900, 600).
				Assert.Equal("3", Label(l_career, "m_rank"));
				Assert.Equal("1125", Label(l_career, "m_avgRating"));
				Assert.Equal("200", Label(l_career, "m_avgScore"));
				Assert.Equal("0.0", Label(l_career, "m_killDeathRatio"));
				Player.Click(l_career, "close");
				Assert.True(Host.StepUntil(() => !l_career.IsVisible, 30));
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void TheLeaderboardOpensAroundThePlayerGoesToTheTopAndKeepsItsRowsWhenThePageBeyondIsEmpty()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				RatingLeaderboardScreenView l_board = PurchaseScreens.View<RatingLeaderboardScreenView>(BallisticUI.ViewPath.RatingLeaderboardView);
				string l_me = UserProfile.Instance.ScreenName;
				string[] l_ranking = { "1 Bravo 1800", "2 Charlie 1400", "3 " + l_me + " 1000", "4 Delta 900", "5 Echo 600" };

				// The leaderboards' tab of the notifications panel.
				Notifications("leaderboards_tab");
				Assert.True(Host.StepUntil(() => Rows(l_board).Count == 5, 60));
				Assert.Equal(l_ranking, Rows(l_board).Select(RowText).ToArray());
				Assert.Equal(new[] { false, false, true, false, false }, Rows(l_board).Select(p_row => Child(p_row, "m_highlight").activeSelf).ToArray());

				// The next page (from rank 11) is empty: the rows stay.
				Player.Click(l_board, "next");
				Assert.True(Host.StepUntil(() => Requests(l_session, PlatformManager.Action.GetTopRankings) == 1, 60));
				Assert.True(Host.StepUntil(() => Rows(l_board).Count == 5, 60));
				Assert.Equal(10, TopRankingsOffset(l_session));
				Assert.Equal(l_ranking, Rows(l_board).Select(RowText).ToArray());

				// The previous page (clamped to the top), the top, the player's page: the same five each time.
				int l_nearby = Requests(l_session, PlatformManager.Action.GetNearbyRankings);
				string[] l_buttons = { "previous", "first", "mine" };
				int[] l_tops = { 2, 3, 3 };
				for (int i = 0; i < l_buttons.Length; i++)
				{
					Player.Click(l_board, l_buttons[i]);
					Assert.True(Host.StepUntil(() => Requests(l_session, PlatformManager.Action.GetTopRankings) == l_tops[i], 60));
					Assert.True(Host.StepUntil(() => Rows(l_board).Count == 5, 60));
					Assert.Equal(l_ranking, Rows(l_board).Select(RowText).ToArray());
				}
				Assert.Equal(0, TopRankingsOffset(l_session));
				Assert.Equal(l_nearby + 1, Requests(l_session, PlatformManager.Action.GetNearbyRankings));
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Rental expiry

	[Fact]
	public void WhenTheServerClockPassesARentalTheProfileIsAskedAndTheExpiredPopupOffersItAgainUntilRebought()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			// The elite rifle rented for four more seconds of the server's time.
			PurchaseScreens.Wallet(l_session.Server, 1000, 200);
			EsObject l_rental = OwnedItem(4, "weapon-5", "ar_elite");
			l_rental.setBoolean("f", false);
			l_rental.setBoolean("g", false);
			l_rental.setLong("h", PurchaseScreens.Now() + 4000L);
			l_session.Server.NewPlayerItems.Add(l_rental);
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				UnifiedPurchaseModal l_purchase = PurchaseScreens.View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
				ExpiredItemsModal l_expired = PurchaseScreens.View<ExpiredItemsModal>(BallisticModal.ModalPath.ExpiredModal);
				int l_userInfos = Requests(l_session, PlatformManager.Action.UpdateUserInfo);
				Assert.False(l_expired.IsVisible);

				Assert.True(BootSession.StepForRealTime(() => l_expired.IsVisible, 10000));

				Assert.Equal(l_userInfos + 1, Requests(l_session, PlatformManager.Action.UpdateUserInfo));
				List<ExpiredWeaponComponent> l_rows = Copies<ExpiredWeaponComponent>(PurchaseScreens.Field<UIGrid>(l_expired, "m_grid").transform);
				Assert.Equal(new[] { "0_ar_elite" }, l_rows.Select(p_row => p_row.name).ToArray());

				Assert.Equal("Elite weapon", Label(l_rows[0], "m_tier"));

				// Its row offers it again; cancelling comes back to the list.
				Player.Click(l_rows[0], "button");
				Assert.True(l_purchase.IsVisible);
				Assert.Equal(new[] { "left_weapon" }, ShownPanels(l_purchase));
				Player.Click(l_purchase, "m_goCancelButton");
				Host.Step(30);
				Assert.True(l_expired.IsVisible);

				// Bought for good: confirmed with its lines; the list has nothing left and closes after the purchase.
				Player.Click(Copies<ExpiredWeaponComponent>(PurchaseScreens.Field<UIGrid>(l_expired, "m_grid").transform)[0], "button");
				PurchaseScreens.Click(PurchaseScreens.Rows(l_purchase)[0]);
				Assert.True(Host.StepUntil(() => PurchaseScreens.Field<UnifiedConfirmationComponent>(l_purchase, "m_confirmation").gameObject.activeSelf, 60));
				Assert.Equal(new[] { "The weapon is yours.", "Equip it in your hero's arsenal." }, ConfirmationLines(l_purchase));
				Player.Click(l_purchase, "m_confirmation/continue");
				Host.Step(30);
				Assert.False(l_expired.IsVisible);
				Assert.True(Host.StepUntil(() => PlayerItemUtils.IsItemOwned(PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerWeapon>("ar_elite")[0]), 60));
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void ARentalThatRanOutWhileThePlayerWasAwayIsInTheExpiredPopupAtTheLogin()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			EsObject l_rental = OwnedItem(4, "weapon-5", "ar_elite");
			l_rental.setBoolean("f", false);
			l_rental.setBoolean("g", false);
			l_rental.setLong("h", PurchaseScreens.Now() - 3600000L);
			l_session.Server.NewPlayerItems.Add(l_rental);
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				ExpiredItemsModal l_expired = PurchaseScreens.View<ExpiredItemsModal>(BallisticModal.ModalPath.ExpiredModal);

				// Looked at once the client's clock has the server's time.
				Assert.True(BootSession.StepForRealTime(() => l_expired.IsVisible, 5000));
				Assert.Single(Copies<ExpiredWeaponComponent>(PurchaseScreens.Field<UIGrid>(l_expired, "m_grid").transform));
				Assert.False(PlayerItemUtils.IsItemOwned(PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerWeapon>("ar_elite")[0]));

				// Continue empties the list and closes the popup.
				Player.Click(l_expired, "continue");
				Host.Step(30);
				Assert.False(l_expired.IsVisible);
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Subscription

	// No player act reaches these screens in the program: nothing of the game's code shows the subscription offer (no
	// caller of DisplaySubscription nor of StartCheckingSubscriptionStatus) or the trial's up-sell (DisplayUpSell comes
	// only after a failed up-sell purchase), so these tests call them.

	[Fact]
	public void AnExpiredSubscriptionIsNotedAndBuyingItAgainWithPlatinumSubscribesThePlayer()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			PurchaseScreens.Wallet(l_session.Server, 1000, 200);
			PurchaseScreens.ExpiredSubscription(l_session.Server);
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				SubscriptionConfirmationModal l_offer = PurchaseScreens.View<SubscriptionConfirmationModal>(BallisticModal.ModalPath.SubscriptionConfirmationModal);

				// The profile's subscription ran out yesterday: the expired subscription is noted.
				Assert.False(UserProfile.Instance.UserData.SubscriptionInformation.IsSubscribed);
				QCApplication.Instance.UI.OnBoarding.Subscription.StartCheckingSubscriptionStatus();
				Assert.True(QCApplication.Instance.OnBoarding.HasCompletedCustomStep("exp_subscription"));

				// The month's subscription offered at its price, and bought.
				com.branevia.ballistic.model.item.game.consumable.Subscription l_month = (com.branevia.ballistic.model.item.game.consumable.Subscription)GameItemContainer.Instance.GetGameItem("subscription_month");
				QCApplication.Instance.UI.Modal.Purchase.DisplaySubscription(l_month, 100);
				l_offer.Show();
				Host.Step();
				Assert.Equal("100", Label(l_offer, "m_price"));
				l_offer.SendMessage("HandleClick");

				Assert.True(Host.StepUntil(() => UserProfile.Instance.UserData.SubscriptionInformation.IsSubscribed, 60));
				Assert.Equal(100L, Profile(l_session).getLongArray("u")[1]);
				Assert.True(UserProfile.Instance.UserData.SubscriptionInformation.ExpireDate > PurchaseScreens.Now() + 29 * 86400000L);
				Assert.Equal(l_month, UserProfile.Instance.UserData.SubscriptionInformation.LastSubscriptionBought);
				Assert.False(QCApplication.Instance.OnBoarding.HasCompletedCustomStep("exp_subscription"));
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void ASubscriptionTheWalletCannotPayOpensTheUnpaidPaywallAndIsNotAsked()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				SubscriptionConfirmationModal l_offer = PurchaseScreens.View<SubscriptionConfirmationModal>(BallisticModal.ModalPath.SubscriptionConfirmationModal);
				QCApplication.Instance.UI.Modal.Purchase.DisplaySubscription((com.branevia.ballistic.model.item.game.consumable.Subscription)GameItemContainer.Instance.GetGameItem("subscription_month"), 100);
				l_offer.Show();
				Host.Step();
				int l_calls = PlatformLaunch.Page.Calls.Count;

				// 100 platinum against 50.
				l_offer.SendMessage("HandleClick");
				Host.Step(5);

				Assert.Equal("RG.openPaywall", PlatformLaunch.Page.Calls[l_calls].Function);
				Assert.Equal(0, Requests(l_session, PlatformManager.Action.ConsumeItem));
				Assert.False(Profile(l_session).variableExists("o"));
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void TheTrialEndedUpSellOffersTheHeroesAtADiscountAndItsPurchaseGivesThemAndIsConfirmed()
	{
		using (MatchmakingScene.OwnInventory())
		using (BootSession l_session = new BootSession())
		{
			PurchaseScreens.Wallet(l_session.Server, 1000, 500);
			PurchaseScreens.HeroUpSell(l_session.Server);
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				BuyConfirmationModal l_confirmation = PurchaseScreens.View<BuyConfirmationModal>(BallisticModal.ModalPath.BuyConfirmationModal);
				BuyUpSellModal l_upSell = PurchaseScreens.View<BuyUpSellModal>(BallisticModal.ModalPath.BuyUpSellModal);

				QCApplication.Instance.UI.Modal.Purchase.DisplayUpSell();
				Host.Step();

				// 450 platinum for heroes worth 600 (200 and 400).
				Assert.True(l_upSell.IsVisible);
				Assert.Equal("450", Label(l_upSell, "m_label"));
				Assert.Equal("600", Label(l_upSell, "m_lblFullPrice"));

				l_upSell.SendMessage("Buy");

				Assert.True(PurchaseScreens.View<BuyProcessingModal>(BallisticModal.ModalPath.BuyProcessingModal).IsVisible);
				Assert.True(Host.StepUntil(() => l_confirmation.IsVisible, 120));
				Assert.Equal(50L, Profile(l_session).getLongArray("u")[1]);
				Assert.True(Host.StepUntil(() => PlayerItemUtils.HasHero(HeroClass.Tank) && PlayerItemUtils.HasHero(HeroClass.Marksman), 60));
				// Bought: the expired subscription's onboarding step is done.
				Assert.True(QCApplication.Instance.OnBoarding.HasCompletedCustomStep("exp_subscription"));
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Helpers
	/// <summary>The player's profile as the game server keeps it.</summary>
	private static EsObject Profile(BootSession p_session)
	{
		return p_session.Server.PlayerProfile(PlatformLaunch.PlayerGukey);
	}

	/// <summary>The platform requests ("U" plugin) of the action the game server received.</summary>
	private static int Requests(BootSession p_session, PlatformManager.Action p_action)
	{
		return p_session.Server.PluginRequests.Count(p_request => p_request.PluginName == "U" && p_request.Parameters.getByte("a") == (byte)p_action);
	}

	/// <summary>An owned item of the player's inventory as the game server's player data holds it.</summary>
	private static EsObject OwnedItem(byte p_type, string p_id, string p_gameItem)
	{
		EsObject l_item = new EsObject();
		l_item.setByte("a", p_type);
		l_item.setString("b", p_id);
		l_item.setString("e", p_gameItem);
		l_item.setBoolean("f", true);
		l_item.setBoolean("g", true);
		return l_item;
	}

	/// <summary>The special offers' cards on top (copies of the offer templates in the top grid).</summary>
	private static List<ShopScreenCard> Offers(Branevia.Ballistic.Presentation.View.SpecialOffersView p_offers)
	{
		return Copies<ShopScreenCard>(PurchaseScreens.Field<UIGrid>(p_offers, "m_topArea").transform);
	}

	/// <summary>The leaderboard's rows (copies of its template in its grid), in order.</summary>
	private static List<RatingLeaderboardComponent> Rows(RatingLeaderboardScreenView p_board)
	{
		return Copies<RatingLeaderboardComponent>(PurchaseScreens.Field<UIGrid>(p_board, "m_grid").transform);
	}

	private static string RowText(RatingLeaderboardComponent p_row)
	{
		return Label(p_row, "m_position") + " " + Label(p_row, "m_name") + " " + Label(p_row, "m_rating");
	}

	/// <summary>The rank offset of the last top rankings request the server received.</summary>
	private static int TopRankingsOffset(BootSession p_session)
	{
		return p_session.Server.PluginRequests.Last(p_request => p_request.PluginName == "U" && p_request.Parameters.getByte("a") == (byte)PlatformManager.Action.GetTopRankings).Parameters.getInteger("ro");
	}

	/// <summary>The XP transfer's donor rows (copies of its template in its grid).</summary>
	private static List<XPTransferHeroButton> Donors(XPTransferModal p_modal)
	{
		return Copies<XPTransferHeroButton>(PurchaseScreens.Field<UIGrid>(p_modal, "m_grid").transform);
	}

	/// <summary>The home screen's store button: the shop.</summary>
	private static ShopScreenView Shop()
	{
		Player.Click(PurchaseScreens.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "store_button");
		ShopScreenView l_shop = PurchaseScreens.View<ShopScreenView>(BallisticUI.ViewPath.ShopView);
		Assert.True(l_shop.IsVisible);
		return l_shop;
	}

	/// <summary>The shown cards of the shop's panel, in its grid's order.</summary>
	private static List<Transform> ShopCards(ShopScreenView p_shop, string p_panel)
	{
		return Copies<Transform>(p_shop.transform.Find(p_panel + "/m_grid"));
	}

	/// <summary>The purchase modal's item panels whose holder shows.</summary>
	private static string[] ShownPanels(UnifiedPurchaseModal p_modal)
	{
		List<string> l_panels = new List<string>();
		foreach (Transform l_child in p_modal.transform)
		{
			if (l_child.name.StartsWith("left_") && l_child.Find("m_holder").gameObject.activeSelf)
			{
				l_panels.Add(l_child.name);
			}
		}
		return l_panels.ToArray();
	}

	/// <summary>
	/// The ticket purchase shows: its panel with its title, text and the event's ticket icon (a blank placeholder), and
	/// the pack's row, its name and platinum price.
	/// </summary>
	private static void TicketPurchase(UnifiedPurchaseModal p_modal)
	{
		Assert.True(p_modal.IsVisible);
		Assert.Equal(new[] { "left_seasoneventtoken" }, ShownPanels(p_modal));
		Assert.Equal("Event tickets", Label(p_modal, "left_seasoneventtoken/m_titleLabel"));
		Assert.Equal("Each of the event's matches costs tickets. Get more to play on.", Label(p_modal, "left_seasoneventtoken/m_descriptionLabel"));
		UITexture l_icon = PurchaseScreens.Field<UITexture>(p_modal, "left_seasoneventtoken/m_dynamicIcon/m_icon");
		Assert.True(Host.StepUntil(() => l_icon.mainTexture != null, 10));
		UnifiedPurchaseListComponent l_row = Assert.Single(PurchaseScreens.Rows(p_modal));
		Assert.Equal("5 event tickets", Label(l_row, "m_descriptionLabel"));
		Assert.Equal("bp 10", PurchaseScreens.Price(l_row));
	}

	/// <summary>The ticket purchase shows (see TicketPurchase); its cancel button closes it.</summary>
	private static void CancelTicketPurchase(UnifiedPurchaseModal p_modal)
	{
		TicketPurchase(p_modal);
		Player.Click(p_modal, "m_goCancelButton");
		Host.Step(30);
		Assert.False(p_modal.IsVisible);
	}

	/// <summary>The purchase confirmation's two lines.</summary>
	private static string[] ConfirmationLines(UnifiedPurchaseModal p_modal)
	{
		return new[] { Label(p_modal, "m_confirmation/m_lblFirst"), Label(p_modal, "m_confirmation/m_lblSecond") };
	}

	/// <summary>The home screen's notifications button, then the notifications panel's tab.</summary>
	private static void Notifications(string p_tab)
	{
		Player.Click(PurchaseScreens.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "notifications_button");
		Player.Click(PurchaseScreens.View<NotificationsView>(BallisticUI.ViewPath.NotificationsView), "notifications/tabs/" + p_tab);
	}

	/// <summary>
	/// The season event's tier picker as a player reaches it while the event runs: the home screen's tournament button
	/// brings the event's intro, whose back button brings the picker.
	/// </summary>
	private static void EventPicker()
	{
		Player.Click(PurchaseScreens.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "tournament_button");
		Player.Click(PurchaseScreens.View<OnBoardingEventView>(OnBoardingUI.ViewPath.EventView), "m_btnBack");
		Assert.True(PurchaseScreens.View<EventLevelSelectionModal>(BallisticModal.ModalPath.EventLevelSelection).IsVisible);
	}

	/// <summary>The home screen's tournament button: the tournament modal, after its view's refresh.</summary>
	private static TournamentModal ShowTournament()
	{
		TournamentModal l_modal = PurchaseScreens.View<TournamentModal>(BallisticModal.ModalPath.Tournament);
		Assert.True(BootSession.StepForRealTime(() => NetworkManager.networkManager.clock.LockedInServerTime, 5000));
		Player.Click(PurchaseScreens.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "tournament_button");
		Host.Step();
		Assert.True(l_modal.IsVisible);
		return l_modal;
	}

	/// <summary>The hero's overview, as the home screen's army button and a click on the hero's army entry open it.</summary>
	private static OverviewScreenView Overview(HeroClass p_class)
	{
		Player.Click(PurchaseScreens.View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu), "army_button");
		foreach (ArmyViewHero l_entry in PurchaseScreens.View<ArmyScreenView>(BallisticUI.ViewPath.ArmyView).GetComponentsInChildren<ArmyViewHero>(true))
		{
			if (l_entry.Hero == p_class)
			{
				Player.Click(l_entry, "button");
			}
		}
		return PurchaseScreens.View<OverviewScreenView>(BallisticUI.ViewPath.HeroOverviewView);
	}

	/// <summary>The active copies of a template under the parent (the template itself hidden).</summary>
	private static List<T> Copies<T>(Transform p_parent) where T : Component
	{
		List<T> l_copies = new List<T>();
		foreach (Transform l_child in p_parent)
		{
			if (l_child.gameObject.activeSelf && l_child.GetComponent<T>() != null)
			{
				l_copies.Add(l_child.GetComponent<T>());
			}
		}
		return l_copies;
	}

	private static GameObject Child(Component p_owner, string p_path)
	{
		return p_owner.transform.Find(p_path).gameObject;
	}

	/// <summary>The lockbox list's cards (copies of its template beside it).</summary>
	private static List<LockboxListItemTemplate> Cards(LockboxScreenView p_list)
	{
		Transform l_template = p_list.transform.Find("m_refItem");
		List<LockboxListItemTemplate> l_cards = new List<LockboxListItemTemplate>();
		foreach (Transform l_child in l_template.parent)
		{
			if (l_child != l_template && l_child.gameObject.activeSelf && l_child.GetComponent<LockboxListItemTemplate>() != null)
			{
				l_cards.Add(l_child.GetComponent<LockboxListItemTemplate>());
			}
		}
		return l_cards;
	}

	private static string Label(Component p_owner, string p_path)
	{
		return p_owner.transform.Find(p_path).GetComponent<UILabel>().text;
	}
	#endregion
}
