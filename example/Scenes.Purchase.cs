// The host program's scenes: what the purchase-side menu screens hold beyond the views' placeholders (UIWork, and the
// screens UIWork_endgame shares with it).
using System.Collections.Generic;
using AnimationOrTween;
using Branevia.Ballistic.Presentation.Adapter;
using Branevia.Ballistic.Presentation.Marketing.Component;
using Branevia.Ballistic.Presentation.View;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.settings.marketing;
using UnityEngine;

/// <summary>
/// The parts of the purchase-side screens that their scene holds beyond what Host.Place fills in: the purchase
/// confirmation's calls and buttons, the expired items' buttons, the XP transfer's buttons and pictures, the
/// leaderboard's row template and loading calls, the tournament's and the season event's templates and buttons, the
/// special offers' cards, the onboarding's free weapon for a skill; on the home screen, the career stats, the lockbox
/// list's card and the top banner.
/// </summary>
public static partial class Scenes
{
	#region Purchase screens
	/// <summary>
	/// Completes the purchase-side screens placed under the current UI root (the menu's, or the end of a match's):
	/// the purchase confirmation, the expired items, the XP transfer, the leaderboard, the tournament, the season
	/// event's screens and the special offers.
	/// </summary>
	private static void PurchaseScreens()
	{
		Confirmation(Find<BuyProcessingModal>(BallisticModal.ModalPath.BuyProcessingModal), Find<BuyConfirmationModal>(BallisticModal.ModalPath.BuyConfirmationModal));
		ExpiredItems(Find<ExpiredItemsModal>(BallisticModal.ModalPath.ExpiredModal));
		XPTransfer(Find<XPTransferModal>(BallisticModal.ModalPath.XPTransferModal), Find<OverviewScreenView>(BallisticUI.ViewPath.HeroOverviewView));
		Leaderboard(Find<RatingLeaderboardScreenView>(BallisticUI.ViewPath.RatingLeaderboardView));
		Tournament(Find<TournamentModal>(BallisticModal.ModalPath.Tournament));
		EventPicker(Find<EventLevelSelectionModal>(BallisticModal.ModalPath.EventLevelSelection));
		EventIntro(Find<OnBoardingEventView>(OnBoardingUI.ViewPath.EventView));
		EventSets(Find<EventSetModal>(BallisticModal.ModalPath.EventSet));
		SpecialOffers(GameObject.Find(m_root).GetComponentsInChildren<SpecialOffersView>(true)[0]);
	}

	/// <summary>
	/// The processing modal's single confirmation call brings the purchase confirmation in and the processing modal out;
	/// the confirmation's titles' keys (a purchase, a free weapon, a nickname change); its continue button and its equip
	/// button (of a weapon) each tell it and take it out; its calls to what follows a level up or an expired weapon's
	/// purchase play an animation of their own.
	/// </summary>
	private static void Confirmation(BuyProcessingModal p_processing, BuyConfirmationModal p_confirmation)
	{
		SetField(p_confirmation, "PurchaseProcessingKey", "purchase_confirmation_title");
		SetField(p_confirmation, "FreeWeaponKey", "purchase_confirmation_free_weapon_title");
		SetField(p_confirmation, "NicknameProcessingKey", "purchase_confirmation_nickname_title");
		GameObject l_call = p_processing.transform.Find("m_callBuyConfirmationSingle").gameObject;
		Play(l_call, p_confirmation.animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		Play(l_call, p_processing.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		string[] l_buttons = { "m_btnContinueContainer/continue", "m_btnContinueEquipContainer/equip" };
		string[] l_clicks = { "HandleContinueButtonOnClick", "EquipItem" };
		for (int i = 0; i < l_buttons.Length; i++)
		{
			string[] l_path = l_buttons[i].Split('/');
			GameObject l_button = Child(p_confirmation.transform.Find(l_path[0]), l_path[1]).gameObject;
			Message(l_button.AddComponent<UIButtonMultiTarget>(), p_confirmation, l_clicks[i]);
			Play(l_button, p_confirmation.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		}
		Buttons(BallisticModal.ModalPath.BuyConfirmationModal, "m_callInLevelUp", "m_callInWeaponExpired");
	}

	/// <summary>
	/// The expired items popup: its continue button tells it and takes it out; its weapon and boost row templates'
	/// buttons tell their row.
	/// </summary>
	private static void ExpiredItems(ExpiredItemsModal p_modal)
	{
		GameObject l_continue = Child(p_modal.transform, "continue").gameObject;
		Message(l_continue.AddComponent<UIButtonMultiTarget>(), p_modal, "OnContinueClick");
		Play(l_continue, p_modal.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		foreach (string l_row in new[] { "m_reference", "m_boostReference" })
		{
			Transform l_template = p_modal.transform.Find(l_row);
			Message(Child(l_template, "button").gameObject.AddComponent<UIButtonMultiTarget>(), l_template, "OnButtonClick");
		}
	}

	/// <summary>
	/// The XP transfer: the hero overview's transfer buttons tell the view and bring the transfer modal in; the receiving
	/// hero's picture per hero class (art missing: blank, named after the class) and the material showing it, its
	/// arrows to the next and the previous receiver; the donor row template's plus and minus buttons tell the row; the
	/// buy button tells the modal, brings the processing modal in and takes the transfer modal out; the close button
	/// takes it out.
	/// </summary>
	private static void XPTransfer(XPTransferModal p_modal, OverviewScreenView p_overview)
	{
		List<Texture> l_pictures = new List<Texture>();
		foreach (HeroClass l_class in m_heroClasses)
		{
			l_pictures.Add(new Texture2D(64, 64, TextureFormat.ARGB32, false) { name = l_class.ToString().ToLower() });
		}
		SetField(p_modal, "m_heroTextures", l_pictures);
		Placeholder<MeshRenderer>(p_modal, "m_mesh").sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
		foreach (string l_button in new[] { "m_xptransferButton", "m_xptransferButton2" })
		{
			UIButtonMultiTarget l_open = Placeholder<UIButtonMultiTarget>(p_overview, l_button);
			Message(l_open, p_overview, "XPTransferOnClick");
			Play(l_open.gameObject, p_modal.animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		}
		XPTransferHeroButton l_row = Placeholder<XPTransferHeroButton>(p_modal, "m_reference");
		Message(Placeholder<UIButtonMultiTarget>(l_row, "m_plus"), l_row, "OnAddXP");
		Message(Placeholder<UIButtonMultiTarget>(l_row, "m_minus"), l_row, "OnRemoveXP");
		Message(Child(p_modal.transform, "next_hero").gameObject.AddComponent<UIButtonMultiTarget>(), p_modal, "NextHeroOnClick");
		Message(Child(p_modal.transform, "previous_hero").gameObject.AddComponent<UIButtonMultiTarget>(), p_modal, "PreviousHeroOnClick");
		UIButtonMultiTarget l_buy = Placeholder<UIButtonMultiTarget>(p_modal, "m_buyButton");
		Message(l_buy, p_modal, "OnBuyClick");
		Play(l_buy.gameObject, Find<BuyProcessingModal>(BallisticModal.ModalPath.BuyProcessingModal).animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		Play(l_buy.gameObject, p_modal.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		GameObject l_close = Child(p_modal.transform, "close").gameObject;
		l_close.AddComponent<UIButtonMultiTarget>();
		Play(l_close, p_modal.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
	}

	/// <summary>
	/// The rating leaderboard: its row template's highlight (the player's row) hidden; its loading indicator's calls; its
	/// paging buttons (to the top, to the player's page, next and previous page) telling it, disabled while a page loads.
	/// </summary>
	private static void Leaderboard(RatingLeaderboardScreenView p_board)
	{
		Placeholder<RatingLeaderboardComponent>(p_board, "m_reference").transform.Find("m_highlight").gameObject.SetActive(false);
		Buttons(PathOf(p_board.transform).Substring(m_root.Length + 1), "m_processingCallIn", "m_processingCallOut");
		string[] l_buttons = { "first", "mine", "next", "previous" };
		string[] l_clicks = { "GoToFirst", "GoToMine", "ArrowNext", "ArrowPrevious" };
		UIButtonMultiTarget[] l_paging = new UIButtonMultiTarget[l_buttons.Length];
		for (int i = 0; i < l_buttons.Length; i++)
		{
			l_paging[i] = Child(p_board.transform, l_buttons[i]).gameObject.AddComponent<UIButtonMultiTarget>();
			Message(l_paging[i], p_board, l_clicks[i]);
		}
		SetField(p_board, "m_toggleWhileLoading", l_paging);
	}

	/// <summary>
	/// The tournament modal: its header template and hero row template hidden, the row's level-up button telling the
	/// row, its hero list without a level title (its requirements tell the levels), and the join button sending PlayNow
	/// to the modal.
	/// </summary>
	private static void Tournament(TournamentModal p_modal)
	{
		Placeholder<TournamentHeaderComponent>(p_modal, "m_reference").gameObject.SetActive(false);
		BracketListComponent l_heroes = Placeholder<BracketListComponent>(p_modal, "m_levelComponent");
		BracketRow(l_heroes);
		Reference(l_heroes, "m_lblTitle", null);
		Message(Placeholder<UIButtonMultiTarget>(p_modal, "m_button"), p_modal, "PlayNow");
	}

	/// <summary>A bracket list's hero row template, hidden (rows are copies of it), its level-up button telling the row.</summary>
	private static void BracketRow(BracketListComponent p_list)
	{
		BracketClassComponent l_row = Placeholder<BracketClassComponent>(p_list, "m_reference");
		l_row.gameObject.SetActive(false);
		Message(Placeholder<UIButtonMultiTarget>(l_row, "m_button"), l_row, "HandleBuyLevelClick");
	}

	/// <summary>
	/// The season event's tier picker: two bracket lists, each with its bracket button (telling the picker), the
	/// button's cost label and its "or" label; its completed and not completed parts; its get more tickets, check
	/// progress and about the event buttons telling it; its cancel button.
	/// </summary>
	private static void EventPicker(EventLevelSelectionModal p_picker)
	{
		Cancel(p_picker);
		string l_path = PathOf(p_picker.transform) + "/";
		List<BracketListComponent> l_lists = new List<BracketListComponent>();
		List<UILabel> l_costs = new List<UILabel>();
		List<UIButtonMultiTarget> l_buttons = new List<UIButtonMultiTarget>();
		List<UILabel> l_ors = new List<UILabel>();
		string[] l_clicks = { "OnEventFirstBracketClick", "OnEventSecondBracketClick" };
		for (int i = 0; i < l_clicks.Length; i++)
		{
			BracketListComponent l_list = Host.Place<BracketListComponent>(l_path + "bracket_" + i);
			BracketRow(l_list);
			l_lists.Add(l_list);
			UIButtonMultiTarget l_button = Host.Place<UIButtonMultiTarget>(l_path + "bracket_button_" + i);
			Message(l_button, p_picker, l_clicks[i]);
			l_buttons.Add(l_button);
			l_costs.Add(Host.Place<UILabel>(l_path + "bracket_button_" + i + "/cost"));
			l_ors.Add(Host.Place<UILabel>(l_path + "or_" + i));
		}
		SetField(p_picker, "m_levelList", l_lists);
		SetField(p_picker, "m_lblBracketButtons", l_costs);
		SetField(p_picker, "m_btnBrackets", l_buttons);
		SetField(p_picker, "m_lblOrs", l_ors);
		SetField(p_picker, "m_goCompleted", new List<GameObject> { Child(p_picker.transform, "completed").gameObject });
		SetField(p_picker, "m_goNotCompleted", new List<GameObject> { Child(p_picker.transform, "not_completed").gameObject });
		string[] l_others = { "get_tickets", "check_progress", "about_event" };
		string[] l_otherClicks = { "OnGetMoreTicketsClick", "OnCheckProgressClick", "OnAboutEventClick" };
		for (int i = 0; i < l_others.Length; i++)
		{
			Message(Child(p_picker.transform, l_others[i]).gameObject.AddComponent<UIButtonMultiTarget>(), p_picker, l_otherClicks[i]);
		}
	}

	/// <summary>The season event's intro: its two how-to-enter lines (the daily tickets, a match's cost), its back and continue buttons.</summary>
	private static void EventIntro(OnBoardingEventView p_view)
	{
		SetField(p_view, "m_lblHowToEnterDescriptions", new List<UILabel>
		{
			Child(p_view.transform, "how_to_enter_0").gameObject.AddComponent<UILabel>(),
			Child(p_view.transform, "how_to_enter_1").gameObject.AddComponent<UILabel>()
		});
		Message(Placeholder<UIButtonMultiTarget>(p_view, "m_btnBack"), p_view, "OnBackClick");
		Message(Placeholder<UIButtonMultiTarget>(p_view, "m_btnContinue"), p_view, "OnContinueClick");
	}

	/// <summary>The season event's item sets popup: its set button template's button tells the set button; its close button tells it.</summary>
	private static void EventSets(EventSetModal p_modal)
	{
		EventSetButton l_set = Placeholder<EventSetButton>(p_modal, "m_referenceSet");
		Message(Placeholder<UIButtonMultiTarget>(l_set, "m_button"), l_set, "OnButtonClick");
		Message(Child(p_modal.transform, "close").gameObject.AddComponent<UIButtonMultiTarget>(), p_modal, "OnCloseClick");
	}

	/// <summary>
	/// The special offers: four cards on top and two boosts below, of the items featured on the home screen, a card
	/// template per offer type (weapon, lockbox, hero skin) with its buy and info buttons; its invite friends, play now,
	/// shop and buy tickets buttons telling it, the shop button also taking it out; the shop button its shop button
	/// clicks (the home screen's store button, or at the end of a match one telling the post-match menu).
	/// </summary>
	private static void SpecialOffers(SpecialOffersView p_view)
	{
		string l_path = PathOf(p_view.transform) + "/";
		SetField(p_view, "m_topCardsToShow", 4);
		SetField(p_view, "m_bottomCardsToShow", 2);
		SetField(p_view, "m_uiStateToConsider", UIState.FeatureOnHomeScreen);
		SetField(p_view, "m_offerGroups", new[]
		{
			new SpecialOffersView.SpecialOfferGroup { Type = ItemType.Weapon, Template = CardButtons(Host.Place<ShopScreenWeaponCard>(l_path + "weapon_card")) },
			new SpecialOffersView.SpecialOfferGroup { Type = ItemType.Lockbox, Template = CardButtons(Host.Place<ShopScreenLockboxCard>(l_path + "lockbox_card")) },
			new SpecialOffersView.SpecialOfferGroup { Type = ItemType.HeroSkin, Template = CardButtons(Host.Place<ShopScreenSkinCard>(l_path + "skin_card")) }
		});
		string[] l_buttons = { "invite_friends", "play_now", "shop", "buy_tickets" };
		string[] l_clicks = { "InviteFriendsBannerClicked", "PlayNowBannerClicked", "GoToShopButtonClicked", "BuyTicketsButtonClicked" };
		for (int i = 0; i < l_buttons.Length; i++)
		{
			Message(Child(p_view.transform, l_buttons[i]).gameObject.AddComponent<UIButtonMultiTarget>(), p_view, l_clicks[i]);
		}
		CallOut(p_view.transform.Find("shop").gameObject, p_view);
		Transform l_home = GameObject.Find(m_root).transform.Find(BallisticUI.ViewPath.MainMenu);
		if (l_home != null)
		{
			Reference(p_view, "m_shopButton", l_home.Find("store_button").gameObject);
		}
		else
		{
			Message(Placeholder<Transform>(p_view, "m_shopButton"), Find<MenuMatchResultsView>(BallisticUI.ViewPath.MenuMatchResults), "Shop");
		}
	}

	/// <summary>The onboarding's data: the skill whose first unlock gives a free weapon (Fast hands: the elite assault rifle).</summary>
	private static void FreeWeapons(OnBoardingParameters p_parameters)
	{
		p_parameters.FreeWeaponsOnSkillPurchase.Add(new OnBoardingParameters.FreeWeaponForSkill { Skill = HeroSkill.FastHands, WeaponName = "ar_elite" });
	}
	#endregion

	#region Home screen
	/// <summary>The home screen's purchase-side parts (UIWork only): the career stats, the lockbox list and the top banner.</summary>
	private static void HomeScreen()
	{
		CareerStats(Find<CareerStatsView>(BallisticUI.ViewPath.CareerStatsView), Find<PlayerInformationScreenView>(BallisticUI.ViewPath.PlayerStats));
		LockboxCard(Placeholder<LockboxListItemTemplate>(Find<LockboxScreenView>(BallisticUI.ViewPath.LockboxView), "m_refItem"));
		HomeBanner(Find<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu));
	}

	/// <summary>
	/// The career stats: the header's stats call-in brings the career screen in; the career screen's four medals, its
	/// "last matches" label, the grids of its stat tables and its graphs (drawn from two matches on).
	/// </summary>
	private static void CareerStats(CareerStatsView p_career, PlayerInformationScreenView p_header)
	{
		Play(p_header.transform.Find("m_callInMyStats").gameObject, p_career.animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		List<StatComponent> l_medals = new List<StatComponent>();
		for (int i = 0; i < 4; i++)
		{
			l_medals.Add(Host.Place<StatComponent>(PathOf(p_career.transform) + "/medals/medal" + i));
		}
		SetField(p_career, "m_medalsList", l_medals);
		SetField(p_career, "m_lastMatches", new List<UILabel> { Child(p_career.transform, "last_matches").gameObject.AddComponent<UILabel>() });
		Placeholder<StatTableComponent>(p_career, "m_leftTable").gameObject.AddComponent<UIGrid>();
		Placeholder<StatTableComponent>(p_career, "m_rightTable").gameObject.AddComponent<UIGrid>();
		Placeholder<CareerGraphComponent>(p_career, "m_ratingGraph").MinPointsForGraph = 2;
		Placeholder<CareerGraphComponent>(p_career, "m_scoreGraph").MinPointsForGraph = 2;
	}

	/// <summary>The lockbox list's card template: its buy panel tells the card.</summary>
	private static void LockboxCard(LockboxListItemTemplate p_card)
	{
		Message(p_card.transform.Find("m_buyPanel"), p_card, "Buy");
	}

	/// <summary>
	/// The home screen's top banner (its texture on the object), showing its frame while it has a banner and its own
	/// art while it has none.
	/// </summary>
	private static void HomeBanner(MainMenuScreenView p_home)
	{
		string l_path = PathOf(p_home.transform) + "/top_banner";
		UITexture l_texture = Host.Place<UITexture>(l_path);
		BannerComponent l_banner = Host.Place<BannerComponent>(l_path);
		GameObject l_frame = Child(l_banner.transform, "frame").gameObject;
		GameObject l_art = Child(l_banner.transform, "art").gameObject;
		SetField(l_banner, "Location", BannerLocation.HomeScreenTopBanner);
		SetField(l_banner, "TextureContainer", l_texture);
		SetField(l_banner, "ObjectStateIfBannerPresent", new List<BannerComponent.BannerObjectState> { BannerState(l_frame, true), BannerState(l_art, false) });
		SetField(l_banner, "ObjectStateIfBannerAbsent", new List<BannerComponent.BannerObjectState> { BannerState(l_frame, false), BannerState(l_art, true) });
	}

	private static BannerComponent.BannerObjectState BannerState(GameObject p_object, bool p_state)
	{
		BannerComponent.BannerObjectState l_state = new BannerComponent.BannerObjectState();
		SetField(l_state, "Object", p_object);
		SetField(l_state, "State", p_state);
		return l_state;
	}
	#endregion
}
