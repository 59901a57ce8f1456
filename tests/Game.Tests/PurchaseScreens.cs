using System;
using System.Collections.Generic;
using System.Reflection;
using AnimationOrTween;
using Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;

/// <summary>
/// What the menu scene holds for the purchase, lockbox, tournament, season event, XP transfer, career stats,
/// leaderboard, special offers and banner screens beyond what Scenes places (call after the login, before the screen
/// first shows; the special offers' level before it): cards, row templates, labels and buttons, each button sending its
/// message as the scene's UIButtonMessage does or playing an animation as its UIButtonPlayAnimation does. Also the game
/// server data those screens need (wallet, event tickets and sets, subscription, up-sell, featured items, banners), set
/// before BootSession.BootToHome.
/// </summary>
internal static class PurchaseScreens
{
	#region Scene
	/// <summary>
	/// The purchase modal: a card for each purchase type it sells (named after the type) and its price row template,
	/// whose button sends Buy to the row.
	/// </summary>
	public static UnifiedPurchaseModal UnifiedPurchase()
	{
		UnifiedPurchaseModal l_modal = View<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal);
		string l_path = PathOf(l_modal) + "/";
		List<UnifiedBuyItemComponent> l_cards = new List<UnifiedBuyItemComponent>
		{
			Host.Place<UnifiedBuyHeroComponent>(l_path + "Hero"),
			Host.Place<UnifiedBuyWeaponComponent>(l_path + "Weapon"),
			Host.Place<UnifiedBuyBoostComponent>(l_path + "Boost"),
			Host.Place<UnifiedBuyRespecComponent>(l_path + "Respec"),
			Host.Place<UnifiedBuyLevelComponent>(l_path + "LevelUp"),
			Host.Place<UnifiedBuyLoadoutComponent>(l_path + "Loadout"),
			Host.Place<UnifiedBuySkinComponent>(l_path + "Skin"),
			Host.Place<UnifiedBuyWeaponLevelGateComponent>(l_path + "WeaponLevelGate"),
			Host.Place<UnifiedBuyEventTicketComponent>(l_path + "SeasonEventToken")
		};
		foreach (UnifiedBuyItemComponent l_card in l_cards)
		{
			l_card.Type = (PurchaseType)Enum.Parse(typeof(PurchaseType), l_card.name);
		}
		SceneField(l_modal, "m_leftComponentList", l_cards);
		UnifiedPurchaseListComponent l_row = Field<UnifiedPurchaseListComponent>(l_modal, "m_reference");
		Message(Field<UIButtonMultiTarget>(l_row, "m_genericButton"), l_row, "Buy");
		return l_modal;
	}

	/// <summary>
	/// The purchase processing modal's single confirmation call brings the purchase confirmation modal in (and the
	/// processing modal out); the confirmation's XP transfer part.
	/// </summary>
	public static BuyConfirmationModal Confirmation()
	{
		BuyProcessingModal l_processing = View<BuyProcessingModal>(BallisticModal.ModalPath.BuyProcessingModal);
		BuyConfirmationModal l_confirmation = View<BuyConfirmationModal>(BallisticModal.ModalPath.BuyConfirmationModal);
		GameObject l_call = l_processing.transform.Find("m_callBuyConfirmationSingle").gameObject;
		Play(l_call, l_confirmation.animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		Play(l_call, l_processing.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		PurchaseModalComponentHolder l_single = new PurchaseModalComponentHolder();
		SceneField(l_single, "m_xpTransferContainer", Host.Place<PurchaseModalComponent>(PathOf(l_confirmation) + "/xp_transfer"));
		SceneField(l_confirmation, "m_singlePurchase", l_single);
		return l_confirmation;
	}

	/// <summary>
	/// The XP transfer: the hero overview's transfer button tells the view (XPTransferOnClick) and brings the transfer
	/// modal in; the donor row template's plus button sends OnAddXP to the row; the buy button sends OnBuyClick to the
	/// modal and brings the purchase processing modal in.
	/// </summary>
	public static XPTransferModal XPTransfer()
	{
		XPTransferModal l_modal = View<XPTransferModal>(BallisticModal.ModalPath.XPTransferModal);
		OverviewScreenView l_overview = View<OverviewScreenView>(BallisticUI.ViewPath.HeroOverviewView);
		UIButtonMultiTarget l_open = Field<UIButtonMultiTarget>(l_overview, "m_xptransferButton");
		Message(l_open, l_overview, "XPTransferOnClick");
		Play(l_open.gameObject, l_modal.animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		XPTransferHeroButton l_row = Field<XPTransferHeroButton>(l_modal, "m_reference");
		Message(Field<UIButtonMultiTarget>(l_row, "m_plus"), l_row, "OnAddXP");
		UIButtonMultiTarget l_buy = Field<UIButtonMultiTarget>(l_modal, "m_buyButton");
		Message(l_buy, l_modal, "OnBuyClick");
		Play(l_buy.gameObject, View<BuyProcessingModal>(BallisticModal.ModalPath.BuyProcessingModal).animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		return l_modal;
	}

	/// <summary>
	/// The career stats: the header's stats call-in brings the career screen in; the career screen's four medals, its
	/// "last matches" label and the grids of its stat tables.
	/// </summary>
	public static CareerStatsView CareerStats()
	{
		CareerStatsView l_career = View<CareerStatsView>(BallisticUI.ViewPath.CareerStatsView);
		PlayerInformationScreenView l_header = View<PlayerInformationScreenView>(BallisticUI.ViewPath.PlayerStats);
		Play(l_header.transform.Find("m_callInMyStats").gameObject, l_career.animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		List<StatComponent> l_medals = new List<StatComponent>();
		for (int i = 0; i < 4; i++)
		{
			l_medals.Add(Host.Place<StatComponent>(PathOf(l_career) + "/medals/medal_" + i));
		}
		SceneField(l_career, "m_medalsList", l_medals);
		SceneField(l_career, "m_lastMatches", new List<UILabel> { Host.Place<UILabel>(PathOf(l_career) + "/last_matches") });
		Field<StatTableComponent>(l_career, "m_leftTable").gameObject.AddComponent<UIGrid>();
		Field<StatTableComponent>(l_career, "m_rightTable").gameObject.AddComponent<UIGrid>();
		return l_career;
	}

	/// <summary>The rating leaderboard: its row template's highlight (the player's row) hidden.</summary>
	public static RatingLeaderboardScreenView Leaderboard()
	{
		RatingLeaderboardScreenView l_board = View<RatingLeaderboardScreenView>(BallisticUI.ViewPath.RatingLeaderboardView);
		Field<RatingLeaderboardComponent>(l_board, "m_reference").transform.Find("m_highlight").gameObject.SetActive(false);
		return l_board;
	}

	/// <summary>
	/// The lockbox popup's shop parts: its price label, a credit button (BuyByCredits) and a platinum button (Buy), and
	/// the texture shown for a prize whose picture cannot be had.
	/// </summary>
	public static LockboxPopupView LockboxPopup()
	{
		LockboxPopupView l_popup = View<LockboxPopupView>(BallisticUI.ViewPath.LockboxPopupView);
		string l_path = PathOf(l_popup) + "/m_defaultBuyButtons/";
		SceneField(l_popup, "m_priceLabels", new[] { Host.Place<UILabel>(l_path + "price") });
		UIButtonMultiTarget l_credits = Host.Place<UIButtonMultiTarget>(l_path + "credits");
		Message(l_credits, l_popup, "BuyByCredits");
		UIButtonMultiTarget l_platinum = Host.Place<UIButtonMultiTarget>(l_path + "platinum");
		Message(l_platinum, l_popup, "Buy");
		SceneField(l_popup, "m_creditButtons", new[] { l_credits.gameObject });
		SceneField(l_popup, "m_bpButtons", new[] { l_platinum.gameObject });
		SceneField(l_popup, "m_dummyPrizeTexture", new Texture2D(64, 32, TextureFormat.ARGB32, false));
		return l_popup;
	}

	/// <summary>The lockbox list: its card template, whose buy panel sends Buy to the card.</summary>
	public static LockboxScreenView LockboxList()
	{
		LockboxScreenView l_list = View<LockboxScreenView>(BallisticUI.ViewPath.LockboxView);
		LockboxListItemTemplate l_card = Field<LockboxListItemTemplate>(l_list, "m_refItem");
		Message(l_card.transform.Find("m_buyPanel"), l_card, "Buy");
		return l_list;
	}

	/// <summary>
	/// The tournament modal: its prize weapon's parts, its header template and hero row template (both hidden), the
	/// row's level-up button sending its click to the row, and the join button sending PlayNow to the modal.
	/// </summary>
	public static TournamentModal Tournament()
	{
		TournamentModal l_modal = View<TournamentModal>(BallisticModal.ModalPath.Tournament);
		string l_path = PathOf(l_modal) + "/m_gunPrize/";
		TournamentModal.GunPrize l_prize = new TournamentModal.GunPrize();
		SceneField(l_prize, "m_parent", Host.Place<Transform>(l_path + "m_parent").gameObject);
		SceneField(l_prize, "m_sprite", Host.Place<UISprite>(l_path + "m_sprite"));
		SceneField(l_prize, "m_name", Host.Place<UILabel>(l_path + "m_name"));
		SceneField(l_prize, "m_tier", Host.Place<UILabel>(l_path + "m_tier"));
		SceneField(l_modal, "m_gunPrize", l_prize);
		Field<TournamentHeaderComponent>(l_modal, "m_reference").gameObject.SetActive(false);
		BracketClassComponent l_row = Field<BracketClassComponent>(Field<BracketListComponent>(l_modal, "m_levelComponent"), "m_reference");
		l_row.gameObject.SetActive(false);
		Message(Field<UIButtonMultiTarget>(l_row, "m_button"), l_row, "HandleBuyLevelClick");
		Message(Field<UIButtonMultiTarget>(l_modal, "m_button"), l_modal, "PlayNow");
		return l_modal;
	}

	/// <summary>
	/// The season event's screens: the event tier picker's two bracket lists (each with its hidden hero row template),
	/// bracket buttons with their cost labels and "or" labels, and its completed and not completed parts; the event
	/// intro's two how-to-enter lines; the item sets popup's set button template (its button sends its click to it).
	/// </summary>
	public static EventLevelSelectionModal EventScreens()
	{
		EventLevelSelectionModal l_picker = View<EventLevelSelectionModal>(BallisticModal.ModalPath.EventLevelSelection);
		string l_path = PathOf(l_picker) + "/";
		List<BracketListComponent> l_lists = new List<BracketListComponent>();
		List<UILabel> l_costs = new List<UILabel>();
		List<UIButtonMultiTarget> l_buttons = new List<UIButtonMultiTarget>();
		List<UILabel> l_ors = new List<UILabel>();
		for (int i = 0; i < 2; i++)
		{
			BracketListComponent l_list = Host.Place<BracketListComponent>(l_path + "bracket_" + i);
			Field<BracketClassComponent>(l_list, "m_reference").gameObject.SetActive(false);
			l_lists.Add(l_list);
			l_buttons.Add(Host.Place<UIButtonMultiTarget>(l_path + "bracket_button_" + i));
			l_costs.Add(Host.Place<UILabel>(l_path + "bracket_button_" + i + "/cost"));
			l_ors.Add(Host.Place<UILabel>(l_path + "or_" + i));
		}
		SceneField(l_picker, "m_levelList", l_lists);
		SceneField(l_picker, "m_lblBracketButtons", l_costs);
		SceneField(l_picker, "m_btnBrackets", l_buttons);
		SceneField(l_picker, "m_lblOrs", l_ors);
		SceneField(l_picker, "m_goCompleted", new List<GameObject> { Host.Place<Transform>(l_path + "completed").gameObject });
		SceneField(l_picker, "m_goNotCompleted", new List<GameObject> { Host.Place<Transform>(l_path + "not_completed").gameObject });

		OnBoardingEventView l_intro = View<OnBoardingEventView>(OnBoardingUI.ViewPath.EventView);
		SceneField(l_intro, "m_lblHowToEnterDescriptions", new List<UILabel> { Host.Place<UILabel>(PathOf(l_intro) + "/how_to_enter_0"), Host.Place<UILabel>(PathOf(l_intro) + "/how_to_enter_1") });

		EventSetModal l_sets = View<EventSetModal>(BallisticModal.ModalPath.EventSet);
		EventSetButton l_set = Field<EventSetButton>(l_sets, "m_referenceSet");
		Message(Field<UIButtonMultiTarget>(l_set, "m_button"), l_set, "OnButtonClick");
		return l_picker;
	}

	/// <summary>
	/// The menu UI level (UIWork, as Scenes builds it) also holding the special offers (saved hidden, with call-in
	/// and call-out objects playing its animation): four cards on top and two boosts below, of the items featured on the
	/// home screen, a card template per offer type (weapon, lockbox, hero skin), each template's buy button sending its
	/// click to the card. For BootSession's scenes, before BootToHome.
	/// </summary>
	public static void MenuWithSpecialOffers()
	{
		Host.RegisterScene("UIWork", () =>
		{
			Scenes.Builder("UIWork")();
			string l_path = MenuSession.ROOT + "/" + BallisticUI.ViewPath.SpecialOffersView;
			GameObject l_offers = new GameObject(BallisticUI.ViewPath.SpecialOffersView);
			l_offers.transform.parent = GameObject.Find(MenuSession.ROOT).transform;
			l_offers.SetActive(false);
			Animation l_animation = l_offers.AddComponent<Animation>();
			Branevia.Ballistic.Presentation.View.SpecialOffersView l_view = Host.Place<Branevia.Ballistic.Presentation.View.SpecialOffersView>(l_path);
			Play(l_view.transform.Find("m_callIn").gameObject, l_animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
			Play(l_view.transform.Find("m_callOut").gameObject, l_animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
			SceneField(l_view, "m_topCardsToShow", 4);
			SceneField(l_view, "m_bottomCardsToShow", 2);
			SceneField(l_view, "m_uiStateToConsider", com.branevia.ballistic.model.item.game.UIState.FeatureOnHomeScreen);
			SceneField(l_view, "m_offerGroups", new[]
			{
				OfferGroup(Branevia.Ballistic.Presentation.Adapter.ItemType.Weapon, Host.Place<ShopScreenWeaponCard>(l_path + "/weapon_card")),
				OfferGroup(Branevia.Ballistic.Presentation.Adapter.ItemType.Lockbox, Host.Place<ShopScreenLockboxCard>(l_path + "/lockbox_card")),
				OfferGroup(Branevia.Ballistic.Presentation.Adapter.ItemType.HeroSkin, Host.Place<ShopScreenSkinCard>(l_path + "/skin_card"))
			});
		});
	}

	private static Branevia.Ballistic.Presentation.View.SpecialOffersView.SpecialOfferGroup OfferGroup(Branevia.Ballistic.Presentation.Adapter.ItemType p_type, ShopScreenCard p_template)
	{
		UIButtonMultiTarget l_buy = Host.Place<UIButtonMultiTarget>(PathOf(p_template) + "/buy");
		Message(l_buy, p_template, "OnBuyButtonClick");
		return new Branevia.Ballistic.Presentation.View.SpecialOffersView.SpecialOfferGroup { Type = p_type, Template = p_template };
	}

	/// <summary>
	/// A banner of the home screen's top (its texture on the object), showing its frame while it has a banner and its
	/// own art while it has none.
	/// </summary>
	public static Branevia.Ballistic.Presentation.Marketing.Component.BannerComponent HomeBanner()
	{
		string l_path = MenuSession.ROOT + "/" + BallisticUI.ViewPath.MainMenu + "/top_banner";
		GameObject l_banner = new GameObject("top_banner");
		l_banner.transform.parent = GameObject.Find(MenuSession.ROOT).transform.Find(BallisticUI.ViewPath.MainMenu);
		l_banner.SetActive(false);
		UITexture l_texture = Host.Place<UITexture>(l_path);
		Branevia.Ballistic.Presentation.Marketing.Component.BannerComponent l_component = Host.Place<Branevia.Ballistic.Presentation.Marketing.Component.BannerComponent>(l_path);
		SceneField(l_component, "Location", com.branevia.ballistic.model.settings.marketing.BannerLocation.HomeScreenTopBanner);
		SceneField(l_component, "TextureContainer", l_texture);
		SceneField(l_component, "ObjectStateIfBannerPresent", new List<Branevia.Ballistic.Presentation.Marketing.Component.BannerComponent.BannerObjectState>
		{
			BannerState(Host.Place<Transform>(l_path + "/frame").gameObject, true),
			BannerState(Host.Place<Transform>(l_path + "/art").gameObject, false)
		});
		SceneField(l_component, "ObjectStateIfBannerAbsent", new List<Branevia.Ballistic.Presentation.Marketing.Component.BannerComponent.BannerObjectState>
		{
			BannerState(l_banner.transform.Find("frame").gameObject, false),
			BannerState(l_banner.transform.Find("art").gameObject, true)
		});
		l_banner.SetActive(true);
		return l_component;
	}

	private static Branevia.Ballistic.Presentation.Marketing.Component.BannerComponent.BannerObjectState BannerState(GameObject p_object, bool p_state)
	{
		Branevia.Ballistic.Presentation.Marketing.Component.BannerComponent.BannerObjectState l_state = new Branevia.Ballistic.Presentation.Marketing.Component.BannerComponent.BannerObjectState();
		SceneField(l_state, "Object", p_object);
		SceneField(l_state, "State", p_state);
		return l_state;
	}

	/// <summary>The price rows the purchase modal shows, in order.</summary>
	public static List<UnifiedPurchaseListComponent> Rows(UnifiedPurchaseModal p_modal)
	{
		List<UnifiedPurchaseListComponent> l_rows = new List<UnifiedPurchaseListComponent>();
		foreach (Transform l_child in Field<UIGrid>(p_modal, "m_grid").transform)
		{
			if (l_child.gameObject.activeSelf)
			{
				l_rows.Add(l_child.GetComponent<UnifiedPurchaseListComponent>());
			}
		}
		return l_rows;
	}

	/// <summary>A row's price as it shows (the platinum or the credit price).</summary>
	public static string Price(UnifiedPurchaseListComponent p_row)
	{
		bool l_platinum = p_row.transform.Find("m_bpPriceHolder").gameObject.activeSelf;
		return (l_platinum ? "bp " : "credits ") + Field<UILabel>(p_row, l_platinum ? "m_bpPriceLabel" : "m_creditPriceLabel").text;
	}

	/// <summary>Clicks the row's button (the row is locked when the button is hidden).</summary>
	public static void Click(UnifiedPurchaseListComponent p_row)
	{
		p_row.transform.Find("m_genericButton").SendMessage("OnClick");
	}
	#endregion

	#region Game server data
	/// <summary>A new player starts with p_credits credits and p_platinum platinum.</summary>
	public static void Wallet(EsGameServer p_server, long p_credits, long p_platinum)
	{
		long[] l_amounts = p_server.NewPlayerProfile.getLongArray("u");
		l_amounts[0] = p_credits;
		l_amounts[1] = p_platinum;
		p_server.NewPlayerProfile.setLongArray("u", l_amounts);
	}

	/// <summary>The game server's setting of that type (settings' "a").</summary>
	public static EsObject Setting(EsGameServer p_server, byte p_type)
	{
		return p_server.Settings.Find(p_setting => p_setting.getByte("a") == p_type);
	}

	/// <summary>The tournament of the event settings (event info, type 14).</summary>
	public static EsObject Tournament(EsGameServer p_server)
	{
		return Setting(p_server, 14).getEsObjectArray("b")[0];
	}

	/// <summary>The server's time now (ms since 1970).</summary>
	public static long Now()
	{
		return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
	}

	/// <summary>
	/// The config items' season event runs (from a day ago to a day ahead) with what its screens show: a match costs 2
	/// event tickets (price model 20), 3 tickets come daily (a credit prize of tickets), the ticket purchase list sells
	/// 5 tickets for 10 platinum (price model 21), and its item set holds the urban vanguard skin and the vanguard helmet.
	/// </summary>
	public static void SeasonEvent(EsGameServer p_server)
	{
		EsObject l_event = p_server.ConfigItems.Find(p_item => p_item.getString("b") == "season_1");
		l_event.setLongArray("d", new[] { Now() - 86400000L, Now() + 86400000L });
		l_event.setStringArray("e", new[] { "season_1_set" });
		l_event.setString("f", "event_daily_tickets");
		l_event.setShort("g", 20);
		AddPriceModel(p_server, 20, InGameCurrency.EventToken, 2);
		AddPriceModel(p_server, 21, InGameCurrency.Platinum, 10);
		p_server.GameItems.Add(Tickets("event_daily_tickets", 0, 3));
		p_server.GameItems.Add(Tickets("event_tickets_5", 21, 5));
		p_server.GameItems.Add(Bundle(33, "purchase_list_event_token", "event_tickets_5"));
		p_server.GameItems.Add(Bundle(31, "season_1_set", "vanguard_urban", "vanguard_helmet"));
	}

	/// <summary>A price model of one permanent price in one currency, added to the price model setting.</summary>
	private static void AddPriceModel(EsGameServer p_server, int p_id, InGameCurrency p_currency, int p_price)
	{
		EsObject l_models = Setting(p_server, 22);
		l_models.setIntegerArray("b", new List<int>(l_models.getIntegerArray("b")) { p_id << 16 | 1 << 8 }.ToArray());
		l_models.setIntegerArray("c", new List<int>(l_models.getIntegerArray("c")) { 1 << 16 | 1 }.ToArray());
		l_models.setShortArray("d", new List<short>(l_models.getShortArray("d", null)) { (short)((int)p_currency << 8 | 1) }.ToArray());
		l_models.setIntegerArray("e", new List<int>(l_models.getIntegerArray("e")) { p_price }.ToArray());
	}

	/// <summary>A credit prize of event tickets.</summary>
	private static EsObject Tickets(string p_id, int p_priceModel, int p_amount)
	{
		EsObject l_item = CatalogItem(6, p_id);
		l_item.setInteger("e", p_priceModel << 16);
		l_item.setByte("n", (byte)InGameCurrency.EventToken);
		l_item.setInteger("o", p_amount);
		return l_item;
	}

	/// <summary>A bundle-like item (33 purchase list, 31 item set) of the items.</summary>
	private static EsObject Bundle(byte p_type, string p_id, params string[] p_items)
	{
		EsObject l_item = CatalogItem(p_type, p_id);
		l_item.setStringArray("n", p_items);
		return l_item;
	}

	private static EsObject CatalogItem(byte p_type, string p_id)
	{
		EsObject l_item = new EsObject();
		l_item.setByte("a", p_type);
		l_item.setString("b", p_id);
		l_item.setString("c", p_id);
		l_item.setString("d", p_id);
		l_item.setBoolean("f", true);
		return l_item;
	}

	/// <summary>Heroes level up to 30 (the hero XP curve: 1000 XP a level).</summary>
	public static void ThirtyLevels(EsGameServer p_server)
	{
		int[] l_curve = new int[30];
		for (int i = 1; i < l_curve.Length; i++)
		{
			l_curve[i] = 1000;
		}
		Setting(p_server, 5).setIntegerArray("b", l_curve);
	}

	/// <summary>
	/// The player's subscription as the profile holds it ("o"): the month's subscription, which ran out yesterday.
	/// </summary>
	public static void ExpiredSubscription(EsGameServer p_server)
	{
		EsObject l_subscription = new EsObject();
		l_subscription.setLong("a", Now() - 86400000L);
		l_subscription.setBoolean("b", false);
		l_subscription.setBoolean("c", false);
		l_subscription.setByte("d", 2);
		l_subscription.setString("e", "subscription_month");
		l_subscription.setBoolean("f", false);
		p_server.NewPlayerProfile.setEsObject("o", l_subscription);
	}

	/// <summary>
	/// The hero up-sell offered when a trial ends: the "hero_up_sell" bundle of the marksman and the tank for 450
	/// platinum (price model 22), the player having both heroes to try (not owned).
	/// </summary>
	public static void HeroUpSell(EsGameServer p_server)
	{
		AddPriceModel(p_server, 22, InGameCurrency.Platinum, 450);
		EsObject l_bundle = Bundle(5, "hero_up_sell", "marksman", "tank");
		l_bundle.setInteger("e", 22 << 16);
		p_server.GameItems.Add(l_bundle);
		foreach (string l_hero in new[] { "marksman", "tank" })
		{
			EsObject l_item = new EsObject();
			l_item.setByte("a", 1);
			l_item.setString("b", "trial-" + l_hero);
			l_item.setString("e", l_hero);
			l_item.setBoolean("f", false);
			l_item.setBoolean("g", false);
			l_item.setInteger("j", 1);
			l_item.setInteger("k", 0);
			l_item.setInteger("l", 0);
			l_item.setInteger("m", 1);
			l_item.setString("n", "skin-1");
			p_server.NewPlayerItems.Add(l_item);
		}
	}

	/// <summary>The catalog items of those ids are featured on the home screen (their UI state: bit FeatureOnHomeScreen).</summary>
	public static void FeaturedOnHomeScreen(EsGameServer p_server, params string[] p_ids)
	{
		foreach (string l_id in p_ids)
		{
			GameItem(p_server, l_id).setIntegerArray("h", new[] { 1 << (int)com.branevia.ballistic.model.item.game.UIState.FeatureOnHomeScreen });
		}
	}

	/// <summary>The banner settings name the game's loading banner image for the home screen's top (location 3).</summary>
	public static void HomeScreenBanner(EsGameServer p_server)
	{
		EsObject l_banners = Setting(p_server, 25);
		l_banners.setByteArray("b", new byte[] { (byte)com.branevia.ballistic.model.settings.marketing.BannerLocation.HomeScreenTopBanner });
		l_banners.setStringArray("c", new[] { "game_loading.jpg" });
	}

	/// <summary>The catalog item of that id as the game server sends it.</summary>
	public static EsObject GameItem(EsGameServer p_server, string p_id)
	{
		return p_server.GameItems.Find(p_item => p_item.getString("c") == p_id);
	}
	#endregion

	#region Scene data
	/// <summary>The component of the object at the path under the UI root.</summary>
	public static T View<T>(string p_path) where T : Component
	{
		return BallisticScreenController.Root.transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>The component on the blank object the engine put in a serialized field (named after the field).</summary>
	public static T Field<T>(Component p_owner, string p_field) where T : Component
	{
		return p_owner.transform.Find(p_field).GetComponent<T>();
	}

	/// <summary>The path of the object from the scene's root object.</summary>
	public static string PathOf(Component p_component)
	{
		string l_path = p_component.name;
		for (Transform l_parent = p_component.transform.parent; l_parent != null; l_parent = l_parent.parent)
		{
			l_path = l_parent.name + "/" + l_path;
		}
		return l_path;
	}

	/// <summary>Sets a serialized field as the scene data does.</summary>
	public static void SceneField(object p_owner, string p_field, object p_value)
	{
		for (Type l_type = p_owner.GetType(); l_type != null; l_type = l_type.BaseType)
		{
			FieldInfo l_field = l_type.GetField(p_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (l_field != null)
			{
				l_field.SetValue(p_owner, p_value);
				return;
			}
		}
		throw new MissingFieldException(p_owner.GetType().Name, p_field);
	}

	/// <summary>A click on the button sends the message to the target (the scene's UIButtonMessage).</summary>
	public static void Message(Component p_button, Component p_target, string p_function)
	{
		UIButtonMessage l_message = p_button.gameObject.AddComponent<UIButtonMessage>();
		l_message.target = p_target.gameObject;
		l_message.functionName = p_function;
	}

	/// <summary>A click on the object plays the animation (the scene's UIButtonPlayAnimation).</summary>
	public static void Play(GameObject p_button, Animation p_animation, Direction p_direction, EnableCondition p_enable, DisableCondition p_disable)
	{
		UIButtonPlayAnimation l_play = p_button.AddComponent<UIButtonPlayAnimation>();
		l_play.target.Add(p_animation);
		l_play.playDirection = p_direction;
		l_play.ifDisabledOnPlay = p_enable;
		l_play.disableWhenFinished = p_disable;
	}
	#endregion
}
