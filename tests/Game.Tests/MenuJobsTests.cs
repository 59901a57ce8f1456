// Job tests of the main menu's screens, run from the program's first scene.
using System;
using System.Collections.Generic;
using System.Linq;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Main menu and meta screens: the home screen and its daily bonus, the patch notes and the lockbox
/// checks after them, the header with the wallet and the paywall, the army, the hero overview, skins and vanity
/// items, the arsenal, loadouts and skills, and the shop. Each runs from the first scene (BootSession, the scenes as
/// Scenes builds them) against the game server, platform and page stand-ins, reaching its screens by the scene's
/// buttons from the home screen (Player.Click), with no error logged.
/// </summary>
public class MenuJobsTests
{
	#region Home screen and daily bonus

	[Fact]
	public void TheHomeScreenShowsTheBuildAndNewNotesAndSendsShopTournamentAndPlayOn()
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				MainMenuScreenView l_home = Home();
				TournamentModal l_tournament = View<TournamentModal>(BallisticModal.ModalPath.Tournament);

				Assert.Equal("Build 1.0.0", Label(l_home, "m_lblBuildName"));
				Assert.True(Child(l_home, "m_releaseNotesNotification").activeSelf);
				// The first login of a player brings no daily bonus.
				Assert.False(QCApplication.Instance.UI.Modal.DailyBonus.IsVisible);

				Player.Click(l_home, "store_button");
				Assert.True(QCApplication.Instance.UI.Shop.IsVisible);
				Player.Click(View<ShopScreenView>(BallisticUI.ViewPath.ShopView), "back");

				Player.Click(l_home, "tournament_button");
				Assert.True(l_tournament.IsVisible);
				Player.Click(l_tournament, "close");
				Assert.True(Host.StepUntil(() => !l_tournament.IsVisible, 30));

				// A player without a nickname is asked for one first.
				Player.Click(l_home, "play_button");
				Assert.True(QCApplication.Instance.UI.OnBoarding.Alias.IsVisible);
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void TheNextDaysLoginGivesTheDailyCreditsAndTheHomeScreenShowsThemInItsPopup()
	{
		EsGameServer l_server = FirstSession(null);
		l_server.MakeDailyBonusDue(PlatformLaunch.PlayerGukey);

		NextSession(l_server, () =>
		{
			DailyBonusModal l_popup = View<DailyBonusModal>(BallisticModal.ModalPath.DailyBonus);
			Assert.True(l_popup.IsVisible);
			Assert.Equal(new[] { "100 Credits" }, Prizes(l_popup));
			Assert.Equal(1100, UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.Credits));
			Assert.Equal(1100L, l_server.PlayerProfile(PlatformLaunch.PlayerGukey).getLongArray("u")[0]);
			Player.Click(l_popup, "close");
			Assert.True(Host.StepUntil(() => !l_popup.IsVisible, 30));
		});
	}

	[Fact]
	public void ANicknameGivenShowsInTheHeaderAndPlayThenGoesStraightToMatchmaking()
	{
		using (BootSession l_session = new BootSession())
		{
			// A game waits for a second player: the request stays open until it is cancelled.
			l_session.Server.MinimumPlayers = 2;
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				PlayerAliasView l_alias = View<PlayerAliasView>(OnBoardingUI.ViewPath.AliasView);
				MatchmakingModal l_matchmaking = View<MatchmakingModal>(BallisticModal.ModalPath.MatchmakingView);

				// The first Play asks for the nickname; given, the header shows it and the game is asked for (once the
				// clock is in step with the server again).
				Player.Click(Home(), "play_button");
				l_alias.transform.Find("m_inputField").GetComponent<UIInput>().text = "Rookie_1";
				Host.Step();
				Player.Click(l_alias, "m_continueButton");
				Assert.True(Host.StepUntil(() => GameRequests(l_session.Server) == 1, 3000));
				Assert.Equal("Rookie_1", Label(View<PlayerInformationScreenView>(BallisticUI.ViewPath.PlayerStats), "PlayerNameLabel"));

				// Cancelled, then Play again: straight to matchmaking.
				Player.Click(l_matchmaking, "m_btnCancelMatchmaking");
				Assert.True(Host.StepUntil(() => !l_matchmaking.IsVisible, 30));
				Player.Click(Home(), "play_button");
				Assert.False(l_alias.IsVisible);
				Assert.True(Host.StepUntil(() => l_matchmaking.IsVisible, 30));
				Assert.True(Host.StepUntil(() => GameRequests(l_session.Server) == 2, 300));
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Patch notes, then the lockbox checks

	[Fact]
	public void TheUpdateNotesShowOnceForTheBuildAndStaySeenInTheNextSession()
	{
		EsGameServer l_server = FirstSession(() =>
		{
			PatchNotesView l_view = View<PatchNotesView>(BallisticModal.ModalPath.PatchNotesModal);
			MainMenuScreenView l_home = Home();

			// The home screen's release notes notification brings them in.
			Player.Click(l_home, "m_releaseNotesNotification");
			Assert.True(l_view.IsVisible);
			Assert.True(Host.StepUntil(() => Label(l_view, "m_lblReleaseTitle") == "Update 1.0", 5));
			Assert.Equal("New tournament schedule for every region.\nDaily login bonus of credits.\n", Label(l_view, "m_lblHighlightsContent"));
			Assert.StartsWith("The army screen shows each hero's level.\n", Label(l_view, "m_lblReleaseNotes"));
			Assert.Equal(new DateTime(2015, 6, 1, 12, 0, 0, DateTimeKind.Utc).ToLocalTime().ToString("d"), Label(l_view, "m_lblReleaseDate"));
			Assert.False(Child(l_home, "m_releaseNotesNotification").activeSelf);
			Assert.True(QCApplication.Instance.UI.Modal.PatchNotes.SeenCurrentVersionNotes());
			Player.Click(l_view, "continue");
			Assert.True(Host.StepUntil(() => !l_view.IsVisible, 30));
		});

		NextSession(l_server, () =>
		{
			// The notification is gone: nothing brings the notes in again.
			Assert.False(Child(Home(), "m_releaseNotesNotification").activeSelf);
			Assert.False(QCApplication.Instance.UI.Modal.PatchNotes.IsVisible);
		});
	}

	[Fact]
	public void NotesMissingInTheLanguageComeInEnglish()
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			PatchNotesView l_view = View<PatchNotesView>(BallisticModal.ModalPath.PatchNotesModal);
			// German, the settings' next language (no notes nor language file of it ship).
			Player.Click(View<UtilityBarView>(BallisticUI.ViewPath.UtilityBar), "settings_button");
			Player.Click(View<SettingsView>(BallisticUI.ViewPath.SettingsView), "m_languagePanel/m_rightButton");
			Assert.Equal("de_DE", NGUILocalization.instance.currentLanguage);

			Player.Click(Home(), "m_releaseNotesNotification");

			Assert.True(Host.StepUntil(() => Label(l_view, "m_lblHighlightsContent").StartsWith("New tournament schedule"), 5));
			Assert.StartsWith("The army screen", Label(l_view, "m_lblReleaseNotes"));
		}
	}

	[Fact]
	public void AtTheHomeScreenALockboxLeftFromTheLastSessionOpensAtOnceAndClosesAfterTheClaim()
	{
		using (BootSession l_session = new BootSession())
		{
			l_session.Server.NewPlayerItems.Add(PlayerLockbox("lockbox-1", "advanced"));

			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				LockboxPopupView l_popup = View<LockboxPopupView>(BallisticUI.ViewPath.LockboxPopupView);
				Assert.True(l_popup.IsVisible);
				Assert.False(Child(l_popup, "m_dailyLockboxComponents").activeSelf);
				// Once the box has come in, it is opened without a click.
				Assert.True(Host.StepUntil(() => ServerItem(l_session.Server, "lockbox-1") == null, 30));
				Assert.Equal(1, PlatformRequests(l_session.Server, PlatformManager.Action.OpenLockbox));
				// Its prize shows on the box; claimed, the open-again offer's close takes the popup out.
				Assert.True(Host.StepUntil(() => Label(l_popup, "m_weaponPrizeNameLabel") != string.Empty || Label(l_popup, "m_genericPrizeLabel") != string.Empty, 60));
				ClaimAndClose(l_popup);
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void ADailyBoxIsOfferedOnItsScreenOncePerSession()
	{
		using (BootSession l_session = new BootSession())
		{
			// A daily box in the catalog: the advanced box's price and drops.
			EsObject l_advanced = l_session.Server.GameItems.Find(p_item => p_item.getString("c") == "advanced");
			EsObject l_daily = new EsObject();
			l_daily.setByte("a", l_advanced.getByte("a"));
			l_daily.setString("b", "daily");
			l_daily.setString("c", "daily");
			l_daily.setString("d", "daily");
			l_daily.setInteger("e", l_advanced.getInteger("e"));
			l_daily.setBoolean("f", true);
			l_daily.setShort("n", (short)((int)LockboxType.Daily << 8 | 2));
			l_daily.setStringArray("p", l_advanced.getStringArray("p"));
			l_daily.setIntegerArray("q", l_advanced.getIntegerArray("q"));
			l_session.Server.GameItems.Add(l_daily);
			l_session.Server.NewPlayerItems.Add(PlayerLockbox("lockbox-1", "daily"));

			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				LockboxPopupView l_popup = View<LockboxPopupView>(BallisticUI.ViewPath.LockboxPopupView);
				Assert.True(l_popup.IsVisible);
				Assert.True(Child(l_popup, "m_dailyLockboxComponents").activeSelf);

				// Its claim opens it; claimed, the open-again offer's close takes the popup out.
				Player.Click(l_popup, "m_dailyLockboxComponents/claim");
				Assert.True(Host.StepUntil(() => ServerItem(l_session.Server, "lockbox-1") == null, 30));
				ClaimAndClose(l_popup);
				// The checks again, after the patch notes: the daily box is not offered twice.
				Player.Click(Home(), "m_releaseNotesNotification");
				Player.Click(View<PatchNotesView>(BallisticModal.ModalPath.PatchNotesModal), "continue");
				Assert.False(l_popup.IsVisible);
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Header, wallet and paywall

	[Fact]
	public void TheHeaderShowsThePlayerAndTheWalletAndThePaywallOpensOnThePageUnpaid()
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				PlayerInformationScreenView l_player = View<PlayerInformationScreenView>(BallisticUI.ViewPath.PlayerStats);
				WalletInformationBarView l_wallet = View<WalletInformationBarView>(BallisticUI.ViewPath.TopBar);

				Assert.True(Host.StepUntil(() => Label(l_player, "PlayerRatingLabel") == "1000", 5));
				Assert.Equal("New player", Label(l_player, "PlayerNameLabel"));
				Assert.Equal("Unranked", Label(l_player, "PlayerLeagueNameLabel"));
				Assert.True(l_wallet.IsVisible);
				Assert.Equal("1,000", Label(l_wallet, "m_lblCredits"));
				Assert.Equal("50", Label(l_wallet, "m_lblPlatinum"));
				Assert.Equal("0", Label(l_wallet, "m_lblTickets"));
				Assert.True(Child(l_wallet, "m_goPlatinumPurchase").activeSelf);
				Assert.False(Child(l_wallet, "m_goTicketPurchase").activeSelf);

				// Credits spent in the shop (the urban skin, for its credits): the wallet follows the server.
				ShopScreenView l_shop = View<ShopScreenView>(BallisticUI.ViewPath.ShopView);
				UnifiedPurchaseModal l_purchase = View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
				Click(Home(), "store_button");
				Tab(l_shop, ShopType.Skins);
				Click(Card(l_shop, "skins", 0), "buy");
				PurchaseScreens.Click(CreditRow(l_purchase));
				Assert.True(Host.StepUntil(() => Label(l_wallet, "m_lblCredits") == "700", 30));

				// The wallet's platinum purchase button: the page's paywall.
				int l_calls = PlatformLaunch.Page.Calls.Count;
				Click(l_wallet, "m_goPlatinumPurchase");
				Host.Step(5);

				Assert.Equal("RG.openPaywall", PlatformLaunch.Page.Calls[l_calls].Function);
				Assert.Equal(1, PlatformRequests(l_session.Server, PlatformManager.Action.OpenPaywallTelemetry));
				Assert.Equal("50", Label(l_wallet, "m_lblPlatinum"));
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Army

	[Fact]
	public void TheArmyListsTheCatalogsHeroesAndAHeroOpensItsOverviewWithItsSoldierAndBackLeadsHome()
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				ArmyScreenView l_army = View<ArmyScreenView>(BallisticUI.ViewPath.ArmyView);
				HeroOverviewMenu l_menu = View<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu);
				Soldier3dView l_soldier = View<Soldier3dView>(BallisticUI.ViewPath.Soldier3dView);

				// The army comes in for the home screen: the heroes of the game server's catalog, owned with their
				// level, the others with their prices.
				Player.Click(Home(), "army_button");
				Assert.True(Host.StepUntil(() => l_army.IsVisible && !Home().IsVisible, 30));
				Assert.Equal(new[] { HeroClass.Vanguard, HeroClass.Marksman, HeroClass.Tank }, l_army.GetComponentsInChildren<ArmyViewHero>(true).Select(p_entry => p_entry.Hero));
				Transform l_vanguard = ArmyEntry(HeroClass.Vanguard);
				Assert.True(Child(l_vanguard, "_edit_class").activeSelf);
				Assert.False(Child(l_vanguard, "_buy_class").activeSelf);
				Assert.Equal("1", Label(l_vanguard, "_edit_class/level"));
				Transform l_marksman = ArmyEntry(HeroClass.Marksman);
				Assert.True(Child(l_marksman, "_buy_class").activeSelf);
				Assert.False(Child(l_marksman, "_edit_class").activeSelf);
				Assert.Equal("200", Label(l_marksman, "_buy_class/platinum_price"));
				Assert.Equal("2,000", Label(l_marksman, "_buy_class/credit_price"));
				Assert.Equal("5,000", Label(ArmyEntry(HeroClass.Tank), "_buy_class/credit_price"));

				// A hero's entry: its overview and menu, and its soldier in its default skin.
				Player.Click(l_marksman, "button");
				Assert.True(QCApplication.Instance.UI.HeroOverview.IsVisible);
				Assert.Equal(HeroClass.Marksman, QCApplication.Instance.UI.HeroOverview.GetCurrentHeroClass());
				Assert.True(l_menu.IsVisible);
				Assert.Equal("Marksman", Label(l_menu, "m_title"));
				Assert.True(l_soldier.IsVisible);
				Assert.True(Host.StepUntil(() => l_soldier.SoldierParent.gameObject.activeInHierarchy && SoldierModel(l_soldier) == "marksman_default_high(Clone)", 60));
				Assert.False(l_army.IsVisible);

				// Back: the hero's screens go, the home screen comes.
				Player.Click(l_menu, "m_goBackToMain");
				Assert.True(Host.StepUntil(() => Home().IsVisible && !QCApplication.Instance.UI.HeroOverview.IsVisible && !l_menu.IsVisible && !l_soldier.IsVisible, 30));
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void TheArmyPagesFollowTheirButtonsAndAHeroBoughtShowsOwnedThere()
	{
		using (BootSession l_session = new BootSession())
		{
			l_session.Server.NewPlayerProfile.setLongArray("u", new long[] { 5000, 500, 40 });
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				ArmyScreenView l_army = View<ArmyScreenView>(BallisticUI.ViewPath.ArmyView);
				ScrollablePanel l_pages = l_army.transform.Find("m_scrollPanel").GetComponent<ScrollablePanel>();
				Player.Click(Home(), "army_button");

				Player.Click(l_army.PageButtons[1].transform);
				Assert.Equal(1, l_pages.GetCurrentOffset());
				Player.Click(l_army.PageButtons[0].transform);
				Assert.Equal(0, l_pages.GetCurrentOffset());
				Assert.True(l_army.PageButtons[0].GetComponent<UIButtonMultiTarget>().IsToggleActive);

				// The marksman bought from his overview for credits; back home and in the army again, he is owned.
				UnifiedPurchaseModal l_purchase = View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
				Player.Click(ArmyEntry(HeroClass.Marksman), "button");
				Click(View<OverviewScreenView>(BallisticUI.ViewPath.HeroOverviewView), "overview/class_description/_buy_class_description/buy");
				PurchaseScreens.Click(CreditRow(l_purchase));
				Assert.True(Host.StepUntil(() => Child(l_purchase, "m_confirmation").activeSelf, 60));
				Click(l_purchase, "m_confirmation/continue");
				Click(View<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu), "m_goBackToMain");
				Assert.True(Host.StepUntil(() => Home().IsVisible, 30));
				Click(Home(), "army_button");

				Transform l_marksman = ArmyEntry(HeroClass.Marksman);
				Assert.True(Host.StepUntil(() => Child(l_marksman, "_edit_class").activeSelf, 30));
				Assert.False(Child(l_marksman, "_buy_class").activeSelf);
				Assert.Equal("1", Label(l_marksman, "_edit_class/level"));
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Hero overview

	[Fact]
	public void TheOverviewShowsTheHerosStatsAndLevelAndItsOffersOpenThePurchase()
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				OverviewScreenView l_overview = View<OverviewScreenView>(BallisticUI.ViewPath.HeroOverviewView);
				UnifiedPurchaseModal l_purchase = View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);

				OpenOverview(HeroClass.Vanguard);

				Assert.Equal("6/10", Label(l_overview, "lblHealth"));
				Assert.Equal("5/10", Label(l_overview, "lblArmor"));
				Assert.Equal("6/10", Label(l_overview, "lblMobility"));
				Assert.True(Child(l_overview, "overview/class_description/_edit_class_description").activeSelf);
				Assert.Equal("1", Label(l_overview, "m_heroLevelContainer/m_lblLevel"));
				Assert.Equal("1000", Label(l_overview, "m_heroLevelContainer/m_lblNextLevelXP"));
				// No hero at the top level can give it XP.
				Assert.False(Child(l_overview, "m_xptransferButton").GetComponent<UIButtonMultiTarget>().isEnabled);

				Player.Click(l_overview, "m_heroLevelContainer/buy_level");
				Assert.True(l_purchase.IsVisible);
				Assert.True(Child(l_purchase, "left_levelup/m_holder").activeSelf);
				Player.Click(l_purchase, "m_goCancelButton");
				Player.Click(View<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu), "m_goBackToMain");
				Assert.True(Host.StepUntil(() => Home().IsVisible && !l_purchase.IsVisible, 30));

				OpenOverview(HeroClass.Marksman);

				Assert.True(Child(l_overview, "overview/class_description/_buy_class_description").activeSelf);
				Assert.Equal("2,000", Label(l_overview, "m_lblCreditPrice"));
				Assert.Equal("200", Label(l_overview, "m_lblPlatinumPrice"));
				Assert.Equal("4/10", Label(l_overview, "lblHealth"));
				Player.Click(l_overview, "overview/class_description/_buy_class_description/buy");
				Assert.True(l_purchase.IsVisible);
				Assert.True(Child(l_purchase, "left_hero/m_holder").activeSelf);
				l_errors.AssertNone();
			}
		}
	}


	[Fact]
	public void TheOverviewShowsNoClassButtonLeftFromTheHeroShownBefore()
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			OverviewScreenView l_overview = View<OverviewScreenView>(BallisticUI.ViewPath.HeroOverviewView);

			// The marksman's fourth class is its sniper rifle; the vanguard's fourth, its sidearm, has no button.
			OpenOverview(HeroClass.Marksman);
			Assert.True(Child(l_overview, "category_3").activeSelf);
			Player.Click(View<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu), "m_goBackToMain");
			Assert.True(Host.StepUntil(() => Home().IsVisible, 30));
			OpenOverview(HeroClass.Vanguard);
			Assert.False(Child(l_overview, "category_3").activeSelf);
		}
	}
	#endregion

	#region Skins and vanity items

	[Fact]
	public void OwnedSkinsAndVanityItemsAreWornOnTheServerAndTheHeroFollows()
	{
		using (BootSession l_session = new BootSession())
		{
			l_session.Server.NewPlayerItems.Add(PlayerItem(2, "skin-2", "vanguard_urban"));
			l_session.Server.NewPlayerItems.Add(PlayerItem(8, "vanity-1", "vanguard_helmet"));
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				SkinScreenView l_skins = View<SkinScreenView>(BallisticUI.ViewPath.SkinView);
				Soldier3dView l_soldier = View<Soldier3dView>(BallisticUI.ViewPath.Soldier3dView);
				OpenOverview(HeroClass.Vanguard);

				HeroTab("_edit_class_description", "skins_tab");
				Assert.True(l_skins.IsVisible);

				Assert.Equal(new[] { "VANGUARD", "URBAN VANGUARD" }, Buttons(l_skins, p_button => Label(p_button, "m_name")));
				Assert.Equal(new[] { SkinScreenButton.SkinButtonState.Equipped, SkinScreenButton.SkinButtonState.None }, Buttons(l_skins, p_button => p_button.GetState()));
				// Picked, then worn with its equip button.
				Click(Button(l_skins, "vanguard_urban"), "m_btnSelected");
				Assert.Equal(SkinScreenButton.SkinButtonState.WillEquip, Button(l_skins, "vanguard_urban").GetState());
				Assert.True(Host.StepUntil(() => SoldierModel(l_soldier) == "vanguard_urban_high(Clone)", 60));
				Click(Button(l_skins, "vanguard_urban"), "m_goEquip");
				Assert.True(Host.StepUntil(() => PlayerItemUtils.GetPlayerHero(HeroClass.Vanguard).EquippedSkinId == "skin-2", 30));
				Assert.Equal("skin-2", ServerItem(l_session.Server, "hero-1").getString("n"));
				Assert.Equal(new[] { SkinScreenButton.SkinButtonState.None, SkinScreenButton.SkinButtonState.Equipped }, Buttons(l_skins, p_button => p_button.GetState()));

				Click(l_skins, "m_btnVanity");
				Host.Step();
				Assert.Equal(new[] { "VANGUARD HELMET" }, Buttons(l_skins, p_button => Label(p_button, "m_name")));
				Click(Button(l_skins, "vanguard_helmet"), "m_btnSelected");
				Click(Button(l_skins, "vanguard_helmet"), "m_goEquip");
				Assert.True(Host.StepUntil(() => PlayerItemUtils.GetPlayerHero(HeroClass.Vanguard).EquippedVanityItems.ContainsValue("vanity-1"), 30));
				Assert.Equal(new[] { "vanity-1" }, ServerItem(l_session.Server, "hero-1").getStringArray("q"));
				// The soldier wears it.
				Assert.True(Host.StepUntil(() => l_soldier.SoldierParent.GetComponentInChildren<Ballistic.Appendages.Appendage>() != null, 60));

				Assert.True(Child(Button(l_skins, "vanguard_helmet"), "m_goEquipped").activeSelf);
				Click(Button(l_skins, "vanguard_helmet"), "m_goUnequip");
				Assert.True(Host.StepUntil(() => PlayerItemUtils.GetPlayerHero(HeroClass.Vanguard).EquippedVanityItems.Count == 0, 30));
				Assert.Empty(ServerItem(l_session.Server, "hero-1").getStringArray("q"));

				// The skins' get more skins: the shop's skins.
				Click(l_skins, "m_btnSkins");
				Click(l_skins, "m_goGetMoreSkins");
				ShopScreenView l_shop = View<ShopScreenView>(BallisticUI.ViewPath.ShopView);
				Assert.True(l_shop.IsVisible);
				Assert.True(Child(l_shop, "skins").activeSelf);
				Assert.True(l_shop.transform.Find("tabs/skins_tab").GetComponent<UIButtonMultiTarget>().IsToggleActive);
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void AHeroNotOwnedShowsItsSkinsAsAPreviewWithNothingToEquip()
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				SkinScreenView l_skins = View<SkinScreenView>(BallisticUI.ViewPath.SkinView);
				OpenOverview(HeroClass.Marksman);

				HeroTab("_buy_class_description", "skins_tab");

				Assert.Equal(new[] { SkinScreenButton.SkinButtonState.Selected }, Buttons(l_skins, p_button => p_button.GetState()));
				Assert.False(Child(l_skins, "m_goGetMoreSkins").activeSelf);
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Arsenal

	[Fact]
	public void TheArsenalEquipsAWeaponInTheLoadoutRenamesItAndSendsLockedSlotsAndBuysOn()
	{
		using (BootSession l_session = new BootSession())
		{
			l_session.Server.NewPlayerItems.Add(PlayerItem(4, "weapon-5", "ar_elite"));
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				ArsenalScreenView l_arsenal = View<ArsenalScreenView>(BallisticUI.ViewPath.ArsenalView);
				OpenOverview(HeroClass.Vanguard);

				// The owned hero's arsenal tab: the arsenal with the hero's weapon window.
				HeroTab("_edit_class_description", "arsenal_tab");
				Assert.True(l_arsenal.IsVisible);
				Assert.True(l_arsenal.Window.gameObject.activeSelf);

				Assert.Equal(new[] { "ar_elite", "ar_standard" }, Weapons(l_arsenal, p_button => p_button.weapon.weapon.ItemName));
				Assert.Equal(new[] { false, true }, Weapons(l_arsenal, p_button => p_button.goEquipped.activeSelf));
				Assert.Equal("LOADOUT 1", Label(l_arsenal, "loadouts/loadout_0/name").ToUpper());

				Player.Click(WeaponButton(l_arsenal, "ar_elite").EquipButton.transform);
				Assert.True(Host.StepUntil(() => ServerItem(l_session.Server, "loadout-1").getString("n") == "weapon-5", 30));
				Assert.Equal(new[] { true, false }, Weapons(l_arsenal, p_button => p_button.goEquipped.activeSelf));

				// The slot's name typed in its field and entered.
				UIInput l_name = l_arsenal.transform.Find("loadouts/loadout_0/input").GetComponent<UIInput>();
				Player.Submit(l_name, "Rush");
				Assert.True(Host.StepUntil(() => ServerItem(l_session.Server, "loadout-1").getString("j") == "Rush", 30));

				// A locked slot offers a loadout, the weapon's buy goes to the purchase, more weapons to the shop.
				UnifiedPurchaseModal l_purchase = View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
				Click(l_arsenal, "loadouts/loadout_1/locked");
				Assert.True(Child(l_purchase, "left_loadout/m_holder").activeSelf);
				Click(l_purchase, "m_goCancelButton");
				Player.Click(l_arsenal.AvailableDescription.BuyButton.transform);
				Assert.True(Child(l_purchase, "left_weapon/m_holder").activeSelf);
				Click(l_purchase, "m_goCancelButton");
				Click(l_arsenal, "more_weapons");
				Assert.True(QCApplication.Instance.UI.Shop.IsVisible);
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Loadout and skill tree

	[Fact]
	public void TheLoadoutScreenUnlocksASkillWithItsPointsRespecsAndSendsLevelAndLoadoutBuysOn()
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				LoadoutScreenView l_loadout = View<LoadoutScreenView>(BallisticUI.ViewPath.LoadoutsView);
				OpenOverview(HeroClass.Vanguard);

				HeroTab("_edit_class_description", "skills_tab");
				Assert.True(Host.StepUntil(() => l_loadout.AvailablePoints.text == "1", 10));

				Assert.Equal("Standard assault rifle\n\r", l_loadout.PrimaryWeaponName.text);
				Assert.Equal(new[] { LoadoutSkillButton.State.Available, LoadoutSkillButton.State.Available, LoadoutSkillButton.State.Locked, LoadoutSkillButton.State.Locked }, l_loadout.SkillIconList.ConvertAll(p_skill => p_skill.GetStatus()));

				// The first skill (Fast hands) picked, its description shown, and unlocked with the hero's point.
				Player.Click(l_loadout.SkillIconList[0].Locked.transform);
				Host.Step();
				Assert.Equal("FAST HANDS", Label(l_loadout, "description/name"));
				Assert.Equal("Handle your weapons faster.", Label(l_loadout, "description/text"));
				Player.Click(l_loadout.UnlockSkillButton.transform);
				Assert.True(Host.StepUntil(() => l_loadout.AvailablePoints.text == "0", 30));
				Assert.Equal(new[] { (int)HeroSkill.FastHands }, ServerItem(l_session.Server, "loadout-1").getIntegerArray("m"));
				Assert.Equal(LoadoutSkillButton.State.Selected, l_loadout.SkillIconList[0].GetStatus());
				Assert.Equal(LoadoutSkillButton.State.Available, l_loadout.SkillIconList[2].GetStatus());

				// The respec, bought from its button: the loadout's skills are cleared, the point is back.
				UnifiedPurchaseModal l_purchase = View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
				Player.Click(l_loadout.RespecButton.transform);
				Assert.True(Child(l_purchase, "left_respec/m_holder").activeSelf);
				Assert.Equal(new[] { "credits 100" }, PurchaseScreens.Rows(l_purchase).ConvertAll(PurchaseScreens.Price));
				PurchaseScreens.Click(PurchaseScreens.Rows(l_purchase)[0]);
				Assert.True(Host.StepUntil(() => ServerItem(l_session.Server, "loadout-1").getIntegerArray("m").Length == 0, 60));
				Assert.True(Host.StepUntil(() => l_loadout.AvailablePoints.text == "1", 30));
				Assert.Equal(900L, l_session.Server.PlayerProfile(PlatformLaunch.PlayerGukey).getLongArray("u")[0]);
				Click(l_purchase, "m_confirmation/continue");
				Host.Step(30);

				Player.Click(l_loadout.BuyLevelButton.transform);
				Assert.True(Child(l_purchase, "left_levelup/m_holder").activeSelf);
				Click(l_loadout, "loadouts/loadout_1/locked");
				Assert.True(Child(l_purchase, "left_loadout/m_holder").activeSelf);
				Click(l_purchase, "m_goCancelButton");

				// The slot's click shows its name field again: the loadout is renamed.
				Click(l_loadout, "loadouts/loadout_0/available");
				UIInput l_name = l_loadout.transform.Find("loadouts/loadout_0/input").GetComponent<UIInput>();
				Assert.True(l_name.gameObject.activeInHierarchy);
				Player.Submit(l_name, "Rush");
				Assert.True(Host.StepUntil(() => ServerItem(l_session.Server, "loadout-1").getString("j") == "Rush", 30));

				// A weapon slot brings the arsenal in on its type: the primary's lists the rifle, the explosive's the grenade.
				ArsenalScreenView l_arsenal = View<ArsenalScreenView>(BallisticUI.ViewPath.ArsenalView);
				Click(l_loadout, "m_primaryIcon");
				Assert.True(Host.StepUntil(() => l_arsenal.IsVisible && !l_loadout.IsVisible, 30));
				Assert.Equal(new[] { "ar_standard" }, Weapons(l_arsenal, p_button => p_button.weapon.weapon.ItemName));
				HeroTab("_edit_class_description", "skills_tab");
				Click(l_loadout, "m_explosiveIcon");
				Assert.True(Host.StepUntil(() => l_arsenal.IsVisible && !l_loadout.IsVisible, 30));
				Assert.Equal(new[] { "grenade_standard" }, Weapons(l_arsenal, p_button => p_button.weapon.weapon.ItemName));
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void AFirstSkillUnlockGivesItsFreeWeaponWhichGoesIntoTheLoadout()
	{
		using (BootSession l_session = new BootSession())
		{
			l_session.Server.NewPlayerItems.Add(PlayerItem(4, "weapon-5", "ar_elite"));
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				// The onboarding's data (the scene's): the Fast hands skill comes with the elite assault rifle.
				LoadoutScreenView l_loadout = View<LoadoutScreenView>(BallisticUI.ViewPath.LoadoutsView);
				OpenOverview(HeroClass.Vanguard);
				HeroTab("_edit_class_description", "skills_tab");
				Assert.True(Host.StepUntil(() => l_loadout.AvailablePoints.text == "1", 10));

				Player.Click(l_loadout.SkillIconList[0].Locked.transform);
				Host.Step();
				Player.Click(l_loadout.UnlockSkillButton.transform);

				BuyConfirmationModal l_confirmation = View<BuyConfirmationModal>(BallisticModal.ModalPath.BuyConfirmationModal);
				// The free weapon's confirmation, with its equip button.
				Assert.True(Host.StepUntil(() => l_confirmation.IsVisible, 90));
				Click(l_confirmation, "m_btnContinueEquipContainer/equip");
				Assert.True(Host.StepUntil(() => ServerItem(l_session.Server, "loadout-1").getString("n") == "weapon-5", 30));

				// The step is done: another unlock of the skill gives nothing more.
				Assert.True(QCApplication.Instance.OnBoarding.HasCompletedCustomStep("s_" + (int)HeroSkill.FastHands));
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void AHeroNotOwnedShowsItsSkillsAndPriceInThePreview()
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				SkillsPreviewScreen l_preview = View<SkillsPreviewScreen>(BallisticUI.ViewPath.SkillsPreviewScreen);
				OpenOverview(HeroClass.Marksman);

				HeroTab("_buy_class_description", "skills_tab");

				Assert.Equal("HOLD BREATH", l_preview.DescriptionSkillName.text);
				Assert.Equal("2,000", l_preview.CreditLabel.text);
				Assert.Equal("200", l_preview.PlatinumLabel.text);
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Shop

	[Fact]
	public void TheShopListsEachTabsItemsAndSendsTheirBuyAndInfoToTheirScreens()
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				ShopScreenView l_shop = View<ShopScreenView>(BallisticUI.ViewPath.ShopView);
				UnifiedPurchaseModal l_purchase = View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);

				// From the home screen the shop opens on its lockboxes.
				Click(Home(), "store_button");
				Assert.True(l_shop.IsVisible);
				Assert.Equal(new[] { "ADVANCED LOCKBOX" }, Cards(l_shop, "lockboxes", "m_title"));
				Assert.Equal(new[] { "500" }, Cards(l_shop, "lockboxes", "m_credits"));
				Click(Card(l_shop, "lockboxes", 0), "buy");
				LockboxPopupView l_popup = View<LockboxPopupView>(BallisticUI.ViewPath.LockboxPopupView);
				Assert.True(l_popup.IsVisible);
				Click(l_popup, "m_defaultBuyButtons/close");
				Assert.True(Host.StepUntil(() => !l_popup.IsVisible, 30));

				Tab(l_shop, ShopType.Heroes);
				Assert.Equal(new[] { "MARKSMAN", "TANK" }, Cards(l_shop, "heroes", "m_title"));
				// A card's hover: the tooltip tells of the hero, the card shows its info button.
				TooltipView l_tooltip = View<TooltipView>(BallisticModal.ModalPath.Tooltip);
				Card(l_shop, "heroes", 0).SendMessage("OnHover", true);
				Assert.True(l_tooltip.IsVisible);
				Assert.Equal("Marksman", Label(l_tooltip, "class/m_classNameLabel"));
				// Its info: the hero's overview with its soldier instead of the shop; the hero menu's back to the shop.
				Soldier3dView l_soldier = View<Soldier3dView>(BallisticUI.ViewPath.Soldier3dView);
				Click(Card(l_shop, "heroes", 0), "m_goInfo");
				Assert.Equal(HeroClass.Marksman, QCApplication.Instance.UI.HeroOverview.GetCurrentHeroClass());
				Assert.True(Host.StepUntil(() => QCApplication.Instance.UI.HeroOverview.IsVisible && !l_shop.IsVisible && l_soldier.SoldierParent.gameObject.activeInHierarchy && SoldierModel(l_soldier) == "marksman_default_high(Clone)", 60));
				Click(View<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu), "m_goBackToShop");
				Assert.True(Host.StepUntil(() => l_shop.IsVisible && !QCApplication.Instance.UI.HeroOverview.IsVisible && !l_soldier.IsVisible, 30));
				Click(Card(l_shop, "heroes", 1), "buy");
				Assert.True(Child(l_purchase, "left_hero/m_holder").activeSelf);
				Click(l_purchase, "m_goCancelButton");

				Tab(l_shop, ShopType.Boosts);
				Assert.Equal(new[] { "XP BOOST" }, Cards(l_shop, "boosts", "m_title"));
				Click(Card(l_shop, "boosts", 0), "buy");
				Assert.True(Child(l_purchase, "left_boost/m_holder").activeSelf);
				Click(l_purchase, "m_goCancelButton");

				Tab(l_shop, ShopType.Skins);
				Assert.Equal(new[] { "URBAN VANGUARD" }, Cards(l_shop, "skins", "m_title"));
				Click(Card(l_shop, "skins", 0), "buy");
				Assert.True(Child(l_purchase, "left_skin/m_holder").activeSelf);
				Click(l_purchase, "m_goCancelButton");
				Host.Step(30);

				// Back: the shop closes and the home screen comes in.
				Click(l_shop, "back");
				Host.Step(30);
				Assert.False(l_shop.IsVisible);
				Assert.True(QCApplication.Instance.UI.MainMenu.IsVisible);
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void TheWeaponTabListsTheQualityChosenAndSendsAWeaponToItsDetailsOrThePurchase()
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			using (ErrorLog l_errors = new ErrorLog())
			{
				ShopScreenView l_shop = View<ShopScreenView>(BallisticUI.ViewPath.ShopView);
				Click(Home(), "store_button");
				Tab(l_shop, ShopType.Weapons);

				// The lowest quality listed first (the elite rifle is not among it), then the quality picked by the
				// filter's arrows; a class filter other than the rifle's (Berserker) lists none.
				Assert.Empty(Cards(l_shop, "weapons", "m_title"));
				for (int i = 0; i <= (int)ItemQuality.Elite; i++)
				{
					Click(l_shop, "weapons/quality_filter/m_rightButton");
				}
				Assert.Equal(new[] { "ELITE ASSAULT RIFLE" }, Cards(l_shop, "weapons", "m_title"));
				Click(l_shop, "weapons/class_filter/m_rightButton");
				Assert.Empty(Cards(l_shop, "weapons", "m_title"));
				Click(l_shop, "weapons/class_filter/m_leftButton");

				Card(l_shop, "weapons", 0).SendMessage("OnHover", true);
				Click(Card(l_shop, "weapons", 0), "m_goInfo");
				Assert.True(QCApplication.Instance.UI.DetailedWeapon.IsVisible);
				Click(Card(l_shop, "weapons", 0), "buy");
				Assert.True(Child(View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal), "left_weapon/m_holder").activeSelf);
				l_errors.AssertNone();
			}
		}
	}

	#endregion

	#region Sessions
	/// <summary>
	/// A session from the first scene to the home screen with a new game server; p_atHome runs there. Returns the
	/// server (stopped with the session), which keeps its players for a next session.
	/// </summary>
	private static EsGameServer FirstSession(Action p_atHome)
	{
		using (BootSession l_session = new BootSession())
		{
			Assert.True(l_session.BootToHome());
			if (p_atHome != null)
			{
				using (ErrorLog l_errors = new ErrorLog())
				{
					p_atHome();
					l_errors.AssertNone();
				}
			}
			return l_session.Server;
		}
	}

	/// <summary>The page loaded again later: a session from the first scene to the home screen with the same game server.</summary>
	private static void NextSession(EsGameServer p_server, Action p_atHome)
	{
		using (BootSession l_session = new BootSession(false))
		{
			p_server.Start(l_session.LaunchData.GameServer.GameServerHost, l_session.LaunchData.GameServer.GameServerPort);
			try
			{
				Assert.True(l_session.BootToHome());
				using (ErrorLog l_errors = new ErrorLog())
				{
					p_atHome();
					l_errors.AssertNone();
				}
			}
			finally
			{
				p_server.Stop();
			}
		}
	}

	/// <summary>The platform requests ("U" plugin) of an action the server received.</summary>
	private static int PlatformRequests(EsGameServer p_server, PlatformManager.Action p_action)
	{
		return p_server.PluginRequests.Count(p_request => p_request.PluginName == "U" && p_request.Parameters.getByte("a") == (byte)p_action);
	}

	/// <summary>The game requests ("BNC" action 0) the server received.</summary>
	private static int GameRequests(EsGameServer p_server)
	{
		return p_server.PluginRequests.Count(p_request => p_request.PluginName == "BNC" && p_request.Parameters.getByte("a") == 0);
	}

	/// <summary>An item the player owns, as the server's player data holds it (type: 2 skin, 4 weapon, 6 lockbox, 8 vanity).</summary>
	private static EsObject PlayerItem(byte p_type, string p_id, string p_gameItem)
	{
		EsObject l_item = new EsObject();
		l_item.setByte("a", p_type);
		l_item.setString("b", p_id);
		l_item.setString("e", p_gameItem);
		l_item.setBoolean("f", true);
		l_item.setBoolean("g", true);
		return l_item;
	}

	/// <summary>The player's item as the server keeps it.</summary>
	private static EsObject ServerItem(EsGameServer p_server, string p_id)
	{
		return p_server.PlayerItems(PlatformLaunch.PlayerGukey).Find(p_item => p_item.getString("b") == p_id);
	}

	/// <summary>The lockbox popup's claim once its prize shows, then the open-again offer's close: the popup goes.</summary>
	private static void ClaimAndClose(LockboxPopupView p_popup)
	{
		Assert.True(Host.StepUntil(() => Child(p_popup, "m_claimComponents").activeSelf, 60));
		Player.Click(p_popup, "m_claimComponents/claim");
		Assert.True(Host.StepUntil(() => Child(p_popup, "m_openAgain").activeSelf, 5));
		Player.Click(p_popup, "m_openAgain/close");
		Assert.True(Host.StepUntil(() => !p_popup.IsVisible, 30));
	}

	/// <summary>A lockbox item of the player (not opened) as the server's player data holds it.</summary>
	private static EsObject PlayerLockbox(string p_id, string p_lockbox)
	{
		return PlayerItem(6, p_id, p_lockbox);
	}
	#endregion

	#region Scene
	/// <summary>The view at its path under the UI root.</summary>
	private static T View<T>(string p_path) where T : Component
	{
		return BallisticScreenController.Root.transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>The object the scene holds under the component at the path (a serialized field's object is named after the field).</summary>
	private static GameObject Child(Component p_owner, string p_path)
	{
		return p_owner.transform.Find(p_path).gameObject;
	}

	private static string Label(Component p_owner, string p_path)
	{
		return p_owner.transform.Find(p_path).GetComponent<UILabel>().text;
	}

	/// <summary>A player's click on the button the scene holds under the component at the path.</summary>
	private static void Click(Component p_owner, string p_path)
	{
		Player.Click(p_owner, p_path);
	}

	/// <summary>The home screen.</summary>
	private static MainMenuScreenView Home()
	{
		return View<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu);
	}

	/// <summary>The army's entry of the hero class.</summary>
	private static Transform ArmyEntry(HeroClass p_class)
	{
		foreach (ArmyViewHero l_entry in View<ArmyScreenView>(BallisticUI.ViewPath.ArmyView).GetComponentsInChildren<ArmyViewHero>(true))
		{
			if (l_entry.Hero == p_class)
			{
				return l_entry.transform;
			}
		}
		return null;
	}

	/// <summary>The hero's overview, as the home screen's army button and the hero's army entry open it.</summary>
	private static void OpenOverview(HeroClass p_class)
	{
		Player.Click(Home(), "army_button");
		Player.Click(ArmyEntry(p_class), "button");
	}

	/// <summary>A click on a tab of the overview's part (the owned hero's edit part or the buy part of one not owned).</summary>
	private static void HeroTab(string p_part, string p_tab)
	{
		Player.Click(View<OverviewScreenView>(BallisticUI.ViewPath.HeroOverviewView), "overview/class_description/" + p_part + "/" + p_tab);
	}

	/// <summary>The name of the model the 3D soldier shows (none: null).</summary>
	private static string SoldierModel(Soldier3dView p_soldier)
	{
		return p_soldier.SoldierParent.childCount == 0 ? null : p_soldier.SoldierParent.GetChild(0).name;
	}

	/// <summary>What each button of the skins screen's list shows, in the grid's order.</summary>
	private static List<T> Buttons<T>(SkinScreenView p_view, Func<SkinScreenButton, T> p_value)
	{
		List<T> l_values = new List<T>();
		foreach (Transform l_button in Child(p_view, "m_grid").transform)
		{
			if (l_button.gameObject.activeSelf)
			{
				l_values.Add(p_value(l_button.GetComponent<SkinScreenButton>()));
			}
		}
		return l_values;
	}

	/// <summary>The skins screen's button of the item (by its model).</summary>
	private static SkinScreenButton Button(SkinScreenView p_view, string p_model)
	{
		foreach (Transform l_button in Child(p_view, "m_grid").transform)
		{
			if (l_button.gameObject.activeSelf && l_button.name.EndsWith("_" + p_model))
			{
				return l_button.GetComponent<SkinScreenButton>();
			}
		}
		return null;
	}

	/// <summary>What each weapon button of the arsenal's window shows, in the list's order.</summary>
	private static List<T> Weapons<T>(ArsenalScreenView p_view, Func<ArsenalWeaponButton, T> p_value)
	{
		List<T> l_values = new List<T>();
		foreach (Transform l_button in Child(p_view.Window, "m_grid").transform)
		{
			l_values.Add(p_value(l_button.GetComponent<ArsenalWeaponButton>()));
		}
		return l_values;
	}

	private static ArsenalWeaponButton WeaponButton(ArsenalScreenView p_view, string p_weapon)
	{
		foreach (Transform l_button in Child(p_view.Window, "m_grid").transform)
		{
			if (l_button.GetComponent<ArsenalWeaponButton>().weapon.weapon.ItemName == p_weapon)
			{
				return l_button.GetComponent<ArsenalWeaponButton>();
			}
		}
		return null;
	}

	/// <summary>A click on the shop's tab of the type.</summary>
	private static void Tab(ShopScreenView p_shop, ShopType p_type)
	{
		Player.Click(p_shop, "tabs/" + p_type.ToString().ToLower() + "_tab");
	}

	/// <summary>The shown cards of the shop's panel, in its grid's order.</summary>
	private static List<Transform> ShopCards(ShopScreenView p_shop, string p_panel)
	{
		List<Transform> l_cards = new List<Transform>();
		foreach (Transform l_card in Child(p_shop, p_panel + "/m_grid").transform)
		{
			if (l_card.gameObject.activeInHierarchy)
			{
				l_cards.Add(l_card);
			}
		}
		return l_cards;
	}

	/// <summary>The text of the named label of each card shown on the shop's panel.</summary>
	private static List<string> Cards(ShopScreenView p_shop, string p_panel, string p_label)
	{
		return ShopCards(p_shop, p_panel).ConvertAll(p_card => Label(p_card, p_label));
	}

	private static Transform Card(ShopScreenView p_shop, string p_panel, int p_index)
	{
		return ShopCards(p_shop, p_panel)[p_index];
	}

	/// <summary>The purchase modal's row of the credit price.</summary>
	private static UnifiedPurchaseListComponent CreditRow(UnifiedPurchaseModal p_modal)
	{
		return PurchaseScreens.Rows(p_modal).Find(p_row => PurchaseScreens.Price(p_row).StartsWith("credits"));
	}

	/// <summary>The texts of the daily popup's prizes (copies of its template in its grid).</summary>
	private static List<string> Prizes(DailyBonusModal p_popup)
	{
		List<string> l_prizes = new List<string>();
		foreach (Transform l_prize in Child(p_popup, "m_targetGrid").transform)
		{
			if (l_prize.gameObject.activeSelf)
			{
				l_prizes.Add(Label(l_prize, "m_prizeLabel"));
			}
		}
		return l_prizes;
	}
	#endregion
}
