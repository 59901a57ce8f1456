// The host program's scenes: what the menu screens hold beyond the views' placeholders (UIWork, and the screens
// UIWork_endgame shares with it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using AnimationOrTween;
using Branevia.Ballistic.Presentation.Tools;
using Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.lockbox;
using UnityEngine;

/// <summary>
/// The parts of the menu screens that their scene holds beyond what Host.Place fills in (blank placeholders for the
/// serialized fields): the home screen's buttons and the notifications' tabs, the lockbox popup's box configurations
/// and screens, the army's hero entries and pages, the hero overview's description parts, buy buttons, weapon category
/// icons and tabs, the hero menu's back buttons, the 3D soldier's parts, the unified purchase modal's item panels, the
/// loadout and arsenal screens' loadout slots, the skill tree and its description, the shop's panels, tabs and filters,
/// the skins' vanity button; the social screens' templates; the options screens' pickers and buttons.
/// </summary>
public static partial class Scenes
{
	#region Menu screens
	/// <summary>Completes the menu screens placed under the current UI root (the menu's, or the end of a match's).</summary>
	private static void MenuScreens()
	{
		LockboxPopup(Find<LockboxPopupView>(BallisticUI.ViewPath.LockboxPopupView));
		OverviewScreenView l_overview = Find<OverviewScreenView>(BallisticUI.ViewPath.HeroOverviewView);
		Army(Find<ArmyScreenView>(BallisticUI.ViewPath.ArmyView), l_overview);
		Overview(l_overview);
		HeroTabs(l_overview, Find<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu), Find<ArsenalScreenView>(BallisticUI.ViewPath.ArsenalView));
		HeroMenu(Find<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu));
		Soldier3d(Find<Soldier3dView>(BallisticUI.ViewPath.Soldier3dView));
		UnifiedPurchase(Find<UnifiedPurchaseModal>(BallisticModal.ModalPath.UnifiedPurchaseModal));
		Loadout(Find<LoadoutScreenView>(BallisticUI.ViewPath.LoadoutsView));
		Arsenal(Find<ArsenalScreenView>(BallisticUI.ViewPath.ArsenalView));
		Shop(Find<ShopScreenView>(BallisticUI.ViewPath.ShopView));
		DetailedWeapon(Find<DetailedWeaponView>(BallisticUI.ViewPath.DetailedWeaponView), Find<Weapon3dView>(BallisticUI.ViewPath.Weapon3dView));
		SkillsPreview(Find<SkillsPreviewScreen>(BallisticUI.ViewPath.SkillsPreviewScreen));
		Skins(Find<SkinScreenView>(BallisticUI.ViewPath.SkinView));
		PurchaseScreens();
	}
	#endregion

	#region Home screen
	/// <summary>
	/// The home screen's buttons: Play and the tournament (telling the home screen); the army, and the custom game (its
	/// maps and modes, queue and menu, whose back button brings the home screen in again), each coming in as the home
	/// screen goes out; the special offers and the notifications coming in over it, each with its close button; the
	/// release notes notification bringing the patch notes in. The header's stats button (telling the header, which
	/// brings the career stats in) and the career's close button; the wallet bar's platinum purchase button (the paywall)
	/// and ticket purchase button (the ticket purchase) telling the bar. The notifications' tabs, toggles of one group
	/// each bringing its screen in and taking the others out.
	/// </summary>
	private static void Home()
	{
		MainMenuScreenView l_home = Find<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu);
		Message(NewButton(l_home.transform, "play_button").transform, l_home, "PlayNow");
		Message(NewButton(l_home.transform, "tournament_button").transform, l_home, "Tournament");
		CallOut(CallIn(NewButton(l_home.transform, "army_button"), Find<ArmyScreenView>(BallisticUI.ViewPath.ArmyView)), l_home);
		BallisticScreen[] l_customGame = { Find<CustomMapView>(BallisticUI.ViewPath.CustomMapView), Find<CustomMapQueueView>(BallisticUI.ViewPath.CustomMapQueueView), Find<CustomGameMenuView>(BallisticUI.ViewPath.CustomGameMenu) };
		CallOut(CallIn(NewButton(l_home.transform, "custom_game_button"), l_customGame), l_home);
		CallIn(CallOut(NewButton(l_customGame[2].transform, "back"), l_customGame), l_home);
		Branevia.Ballistic.Presentation.View.SpecialOffersView l_offers = Find<Branevia.Ballistic.Presentation.View.SpecialOffersView>(BallisticUI.ViewPath.SpecialOffersView);
		CallIn(NewButton(l_home.transform, "special_offers_button"), l_offers);
		CallOut(NewButton(l_offers.transform, "close"), l_offers);
		GameObject l_notes = l_home.transform.Find("m_releaseNotesNotification").gameObject;
		CallIn(l_notes.AddComponent<UIButtonMultiTarget>().gameObject, Find<PatchNotesView>(BallisticModal.ModalPath.PatchNotesModal));

		PlayerInformationScreenView l_header = Find<PlayerInformationScreenView>(BallisticUI.ViewPath.PlayerStats);
		Message(NewButton(l_header.transform, "stats_button").transform, l_header, "OnStatsClick");
		CareerStatsView l_career = Find<CareerStatsView>(BallisticUI.ViewPath.CareerStatsView);
		CallOut(NewButton(l_career.transform, "close"), l_career);
		WalletInformationBarView l_wallet = Find<WalletInformationBarView>(BallisticUI.ViewPath.TopBar);
		Message(Placeholder<Transform>(l_wallet, "m_goPlatinumPurchase").gameObject.AddComponent<UIButtonMultiTarget>(), l_wallet, "OpenPayWall");
		Message(Placeholder<Transform>(l_wallet, "m_goTicketPurchase").gameObject.AddComponent<UIButtonMultiTarget>(), l_wallet, "PurchaseTicket");

		NotificationsView l_notifications = Find<NotificationsView>(BallisticUI.ViewPath.NotificationsView);
		CallIn(NewButton(l_home.transform, "notifications_button"), l_notifications);
		CallOut(NewButton(l_notifications.transform, "close"), l_notifications);
		string[] l_paths = { BallisticUI.ViewPath.DailyChallengesView, BallisticUI.ViewPath.FriendsView, BallisticUI.ViewPath.NewsView, BallisticUI.ViewPath.ChatView, BallisticUI.ViewPath.RatingLeaderboardView, BallisticUI.ViewPath.LockboxView };
		BallisticScreen[] l_screens = Array.ConvertAll(l_paths, Find<BallisticScreen>);
		Transform l_tabs = Child(l_notifications.transform.Find("notifications"), "tabs");
		foreach (BallisticScreen l_screen in l_screens)
		{
			GameObject l_tab = Toggle(l_tabs, l_screen.name + "_tab", l_tabs).gameObject;
			CallIn(l_tab, l_screen);
			CallOut(l_tab, Array.FindAll(l_screens, p_other => p_other != l_screen));
		}
	}
	#endregion

	#region Loadouts and arsenal
	/// <summary>Loadout slots a hero's screens show.</summary>
	private const int LOADOUTS = 3;

	/// <summary>Skill buttons of the skill tree (the tree's nodes, in order).</summary>
	private const int SKILLS = 4;

	/// <summary>
	/// The loadout screen: its loadout slot buttons, the skill tree's buttons (a selected and a locked/available button
	/// each, the latter with its lock mark), the selected skill's description and its animation; its weapon slots (the
	/// primary, secondary, melee and explosive icons) telling the view their type, and its arsenal button, the owned
	/// hero's arsenal tab (which the view toggles and clicks).
	/// </summary>
	private static void Loadout(LoadoutScreenView p_view)
	{
		p_view.LoadoutButtonList.AddRange(LoadoutButtons(p_view.transform));
		Transform l_tree = Child(p_view.transform, "skill_tree");
		for (int i = 0; i < SKILLS; i++)
		{
			Transform l_node = Child(l_tree, "skill_" + i);
			LoadoutSkillButton l_skill = l_node.gameObject.AddComponent<LoadoutSkillButton>();
			l_skill.SkillIndex = i;
			l_skill.Selected = Toggle(l_node, "selected", l_tree);
			l_skill.Locked = Toggle(l_node, "locked", l_tree);
			Child(l_skill.Locked.transform, "lock");
			l_skill.IconMaterial = new UISprite[] { Child(l_node, "icon").gameObject.AddComponent<UISprite>() };
			p_view.SkillIconList.Add(l_skill);
		}
		// The selected skill's description: its name, text and icon.
		Transform l_description = Child(p_view.transform, "description");
		p_view.DescriptionSkillName = new[] { Child(l_description, "name").gameObject.AddComponent<UILabel>() };
		p_view.DescriptionText = new[] { Child(l_description, "text").gameObject.AddComponent<UILabel>() };
		p_view.DescriptionIconMaterial = new[] { Child(l_description, "icon").gameObject.AddComponent<UISprite>() };
		p_view.DescriptionAnimationClip = new AnimationClip();
		string[] l_weapons = { "m_primaryIcon", "m_secondaryIcon", "m_meleeIcon", "m_explosiveIcon" };
		for (int i = 0; i < l_weapons.Length; i++)
		{
			LoadoutWeaponButton l_weapon = p_view.transform.Find(l_weapons[i]).gameObject.AddComponent<LoadoutWeaponButton>();
			l_weapon.View = p_view;
			l_weapon.Type = (WeaponType)i;
		}
		Reference(p_view, "CallArsenalButton", Find<UIButtonMultiTarget>(BallisticUI.ViewPath.HeroOverviewView + "/overview/class_description/_edit_class_description/arsenal_tab"));
		Play(p_view.UnlockSkillButton.gameObject, Find<BuyProcessingModal>(BallisticModal.ModalPath.BuyProcessingModal).animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
	}

	/// <summary>Skill buttons of the skills preview (the first nodes of a tree: every hero's tree has them).</summary>
	private const int PREVIEW_SKILLS = 2;

	/// <summary>
	/// The skills preview (of a hero not owned): its skill buttons, each a toggle of the preview's group; its call-out
	/// (once the hero is bought).
	/// </summary>
	private static void SkillsPreview(SkillsPreviewScreen p_view)
	{
		CallObject(p_view, "m_callViewOut", Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		Transform l_tree = Child(p_view.transform, "skill_tree");
		for (int i = 0; i < PREVIEW_SKILLS; i++)
		{
			Transform l_node = Child(l_tree, "skill_" + i);
			SkillButtonPreview l_skill = l_node.gameObject.AddComponent<SkillButtonPreview>();
			l_skill.SkillIndex = i;
			l_skill.Button = Toggle(l_node, "button", l_tree);
			l_skill.IconMaterial = Child(l_node, "icon").gameObject.AddComponent<UISprite>();
			p_view.SkillIconList.Add(l_skill);
		}
	}

	/// <summary>
	/// The skins screen: its skins and vanity tabs (toggles of one group telling the view); its get more skins button
	/// telling the view (which opens the shop's skins); its skin and vanity item button templates, the latter showing
	/// the item's icon.
	/// </summary>
	private static void Skins(SkinScreenView p_view)
	{
		UIButtonMultiTarget l_skins = Placeholder<UIButtonMultiTarget>(p_view, "m_btnSkins");
		UIButtonMultiTarget l_vanity = Placeholder<UIButtonMultiTarget>(p_view, "m_btnVanity");
		foreach (UIButtonMultiTarget l_tab in new[] { l_skins, l_vanity })
		{
			l_tab.isToggle = true;
			Reference(l_tab, "toggleGroup", p_view.transform);
		}
		Message(l_skins, p_view, "OnSkinsClick");
		Message(l_vanity, p_view, "OnVanityClick");
		Message(Placeholder<Transform>(p_view, "m_goGetMoreSkins").gameObject.AddComponent<UIButtonMultiTarget>(), p_view, "HandleMoreSkinsClick");
		SkinButton(Placeholder<SkinScreenButton>(p_view, "m_reference"));
		VanityItemSkinScreenButton l_vanityItem = Placeholder<VanityItemSkinScreenButton>(p_view, "m_vanityReference");
		SkinButton(l_vanityItem);
		Message(l_vanityItem.transform.Find("m_goUnequip").gameObject.AddComponent<UIButtonMultiTarget>(), l_vanityItem, "UnequipClick");
		Host.Place<Branevia.Ballistic.Presentation.View.DynamicIconComponent>(PathOf(l_vanityItem.transform));
	}

	/// <summary>
	/// A skins screen button template: its select button tells it, its equip part (a button telling it) and its
	/// equipped mark each come in and go out with their own animation, played by their call objects.
	/// </summary>
	private static void SkinButton(SkinScreenButton p_button)
	{
		Message(Placeholder<UIButtonMultiTarget>(p_button, "m_btnSelected"), p_button, "SelectedClick");
		Transform l_equip = p_button.transform.Find("m_goEquip");
		Message(l_equip.gameObject.AddComponent<UIButtonMultiTarget>(), p_button, "EquipClick");
		PartCalls(p_button.transform, "m_goEquip", "m_goCallInEquip", "m_goCallOutEquip");
		PartCalls(p_button.transform, "m_goEquipped", "m_goCallInEquipped", "m_goCallOutEquipped");
	}

	/// <summary>
	/// The arsenal: its loadout slot buttons; its more weapons button (telling the view, which opens the shop's
	/// weapons); its window lists the weapons of a hero owned, the preview window of one not.
	/// </summary>
	private static void Arsenal(ArsenalScreenView p_view)
	{
		SetField(p_view, "m_loadoutButtonList", LoadoutButtons(p_view.transform));
		Message(NewButton(p_view.transform, "more_weapons").transform, p_view, "HandleGetMoreWeaponsOnClick");
		p_view.Window.isPreview = false;
		p_view.PreviewWindow.isPreview = true;
	}

	/// <summary>
	/// The loadout slot buttons: each with its available button (a click selects the slot, showing its rename field
	/// again) and locked button (a click is the slot's click: it offers the slot), its name labels and its rename field.
	/// </summary>
	private static List<LoadoutNumberButton> LoadoutButtons(Transform p_screen)
	{
		List<LoadoutNumberButton> l_buttons = new List<LoadoutNumberButton>();
		Transform l_slots = Child(p_screen, "loadouts");
		for (int i = 0; i < LOADOUTS; i++)
		{
			Transform l_slot = Child(l_slots, "loadout_" + i);
			LoadoutNumberButton l_button = l_slot.gameObject.AddComponent<LoadoutNumberButton>();
			l_button.LoadoutIndex = i;
			l_button.Available = Toggle(l_slot, "available", l_slots);
			l_button.Locked = Child(l_slot, "locked").gameObject.AddComponent<UIButtonMultiTarget>();
			Message(l_button.Available, l_button, "SetClicked");
			Message(l_button.Locked, l_button, "HandleClick");
			l_button.InputField = Child(l_slot, "input").gameObject.AddComponent<UIInput>();
			SetField(l_button, "m_labels", new List<UILabel> { Child(l_slot, "name").gameObject.AddComponent<UILabel>() });
			l_buttons.Add(l_button);
		}
		return l_buttons;
	}
	#endregion

	#region Shop
	/// <summary>
	/// The shop's panels, one per tab: heroes, weapons (with its class and quality filters, scrolled by their arrows),
	/// boosts, lockboxes and skins, each with the card type it lists, its call-in and call-out (playing the panel's
	/// animation, the panel saved hidden) and its tab, a toggle of the tab group whose click the view receives; the
	/// shop's calls to the screens it goes on to (those its UI root holds; the hero overview's, which a hero card's info
	/// also clicks, with the hero menu and the 3D soldier, taking the shop out) and its back buttons.
	/// </summary>
	private static void Shop(ShopScreenView p_view)
	{
		List<ShopScreenView.ShopComponent> l_list = new List<ShopScreenView.ShopComponent>
		{
			ShopPanel<ShopScreenComponent, ShopScreenCard>(p_view, ShopType.Heroes, "HeroesClick"),
			ShopPanel<ShopScreenComponent, ShopScreenWeaponCard>(p_view, ShopType.Weapons, "WeaponsClick"),
			ShopPanel<ShopScreenComponent, ShopScreenBoostCard>(p_view, ShopType.Boosts, "BoostsClick"),
			ShopPanel<ShopScreenComponent, ShopScreenLockboxCard>(p_view, ShopType.Lockboxes, "LockboxesClick"),
			ShopPanel<ShopScreenSkinComponent, ShopScreenSkinCard>(p_view, ShopType.Skins, "SkinsClick")
		};
		SetField(p_view, "m_list", l_list);
		ShopScreenComponent l_weapons = l_list[1].Component;
		List<ScrollablePanel> l_filters = new List<ScrollablePanel>();
		// The class filter's entries: all, then each class of the game in its order (Berserker to Engineer); the
		// quality filter's: all, then each quality.
		string[] l_names = { "class_filter", "quality_filter" };
		int[] l_entries = { (int)HeroClass.Engineer + 2, Enum.GetValues(typeof(ItemQuality)).Length + 1 };
		for (int i = 0; i < l_names.Length; i++)
		{
			ScrollablePanel l_filter = Host.Place<ScrollablePanel>(PathOf(l_weapons.transform) + "/" + l_names[i]);
			SetField(l_filter, "m_elementCount", l_entries[i]);
			Arrows(l_filter);
			l_filters.Add(l_filter);
		}
		SetField(l_weapons, "m_filters", l_filters);
		// The weapons' filter menu comes and goes with an animation of its own; the shop's calls bring the screens it
		// goes on to in; its back buttons tell the shop.
		Buttons(PathOf(p_view.transform).Substring(m_root.Length + 1), "m_callInWeaponsMenu", "m_callOutWeaponsMenu");
		string[] l_calls = { "m_callInArsenal", "m_callInSkins", "m_callInOverview", "m_callInMainMenu" };
		string[] l_screens = { BallisticUI.ViewPath.ArsenalView, BallisticUI.ViewPath.SkinView, BallisticUI.ViewPath.HeroOverviewView, BallisticUI.ViewPath.MainMenu };
		for (int i = 0; i < l_calls.Length; i++)
		{
			Transform l_screen = GameObject.Find(m_root).transform.Find(l_screens[i]);
			if (l_screen != null)
			{
				Play(p_view.transform.Find(l_calls[i]).gameObject, l_screen.animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
			}
		}
		// A hero card's info also goes to the hero's overview: the overview's call brings the hero menu (its back to the
		// shop) and the 3D soldier in with it and takes the shop out.
		CallOut(CallIn(p_view.transform.Find("m_callInOverview").gameObject, Find<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu), Find<Soldier3dView>(BallisticUI.ViewPath.Soldier3dView)), p_view);
		Message(l_list[0].Component.transform.Find("card/m_goInfo"), p_view, "GoToOverview");
		Message(Child(p_view.transform, "back").gameObject.AddComponent<UIButtonMultiTarget>(), p_view, "BackButtonClick");
		Message(Child(l_weapons.transform, "back").gameObject.AddComponent<UIButtonMultiTarget>(), p_view, "WeaponBackButtonClick");
		// The skins panel's details (of the skin whose info was asked), saved hidden, come in with a card's info button
		// and go out with their cancel button; their buy button tells the panel.
		Transform l_skins = l_list[4].Component.transform;
		Transform l_details = l_skins.Find("m_goSkinDetails");
		Animation l_detailsAnimation = l_details.gameObject.AddComponent<Animation>();
		l_details.gameObject.SetActive(false);
		Transform l_cancel = l_skins.Find("m_detailCancelButton");
		l_cancel.parent = l_details;
		Play(l_cancel.gameObject, l_detailsAnimation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		Play(l_skins.Find("card/m_goInfo").gameObject, l_detailsAnimation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		Message(Child(l_details, "buy").gameObject.AddComponent<UIButtonMultiTarget>(), l_list[4].Component, "OnBuyClick");
	}

	private static ShopScreenView.ShopComponent ShopPanel<TPanel, TCard>(ShopScreenView p_view, ShopType p_type, string p_click) where TPanel : ShopScreenComponent where TCard : ShopScreenCard
	{
		string l_path = PathOf(p_view.transform) + "/" + p_type.ToString().ToLower();
		Animation l_animation = Host.Place<Animation>(l_path);
		l_animation.gameObject.SetActive(false);
		TPanel l_panel = Host.Place<TPanel>(l_path);
		Transform l_reference = l_panel.transform.Find("m_reference");
		SetField(l_panel, "m_reference", CardButtons(Host.Place<TCard>(PathOf(l_panel.transform) + "/card")));
		UnityEngine.Object.Destroy(l_reference.gameObject);
		l_panel.transform.Find("m_callInOut").gameObject.AddComponent<UIButtonPlayAnimation>();
		// The cards' grid is the panel that an empty list hides (showing the empty warning instead).
		Reference(l_panel, "m_goPanel", l_panel.transform.Find("m_grid").gameObject);

		ShopScreenView.ShopComponent l_entry = new ShopScreenView.ShopComponent();
		l_entry.Type = p_type;
		l_entry.Component = l_panel;
		l_entry.CallIn = Play(Child(p_view.transform, "call_in_" + l_panel.name).gameObject, l_animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		l_entry.CallOut = Play(Child(p_view.transform, "call_out_" + l_panel.name).gameObject, l_animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		Transform l_tabs = p_view.transform.Find("tabs") ?? Child(p_view.transform, "tabs");
		l_entry.Button = Toggle(l_tabs, p_type.ToString().ToLower() + "_tab", l_tabs);
		Message(l_entry.Button, p_view, p_click);
		return l_entry;
	}

	/// <summary>
	/// A weapon's details (the shop's info): its weapon panel template coming in and going out (also from and to
	/// either side) with its animation, played by its call objects; its 2d preview's loading mark and picture each
	/// coming and going with their own; the glows of its 3d view, of its 2d preview and of the menu's 3d weapon view,
	/// drawn by a renderer each.
	/// </summary>
	private static void DetailedWeapon(DetailedWeaponView p_view, Weapon3dView p_weapon3d)
	{
		DetailedWeaponComponent l_weapon = Placeholder<DetailedWeaponComponent>(p_view, "m_reference");
		Animation l_animation = l_weapon.gameObject.AddComponent<Animation>();
		foreach (string l_side in new[] { "", "Right", "Left" })
		{
			Play(l_weapon.transform.Find("m_callIn" + l_side).gameObject, l_animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
			Play(l_weapon.transform.Find("m_callOut" + l_side).gameObject, l_animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		}
		Weapon2dPreviewComponent l_preview = Placeholder<Weapon2dPreviewComponent>(p_view, "m_2dView");
		PartCalls(l_preview.transform, "m_loading", "m_loadingCallIn", "m_loadingCallOut");
		PartCalls(l_preview.transform, "m_container", "m_imgCallIn", "m_imgCallOut");
		foreach (Transform l_glow in new[] { l_preview.transform.Find("m_bgGlow"), p_view.transform.Find("m_3dView/m_glow"), p_weapon3d.transform.Find("m_glow") })
		{
			Reference(l_glow.GetComponent<AnimatedMaterialProperty>(), "TargetRenderer", Renderer(l_glow));
		}
	}

	/// <summary>A part of a view that comes in and goes out with an animation of its own, played by the call objects.</summary>
	private static void PartCalls(Transform p_owner, string p_part, string p_callIn, string p_callOut)
	{
		Animation l_animation = p_owner.Find(p_part).gameObject.AddComponent<Animation>();
		Play(p_owner.Find(p_callIn).gameObject, l_animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		Play(p_owner.Find(p_callOut).gameObject, l_animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
	}

	/// <summary>A shop card's buy button and its info object, each telling the card.</summary>
	private static T CardButtons<T>(T p_card) where T : ShopScreenCard
	{
		Message(Child(p_card.transform, "buy").gameObject.AddComponent<UIButtonMultiTarget>(), p_card, "OnBuyButtonClick");
		Message(p_card.transform.Find("m_goInfo").gameObject.AddComponent<UIButtonMultiTarget>(), p_card, "OnInfoButtonClick");
		return p_card;
	}
	#endregion

	#region Unified purchase modal
	/// <summary>
	/// The unified purchase modal's item panels: one per purchase type it sells, of the panel type for it, its holder
	/// saved hidden (the modal shows the bought type's), the ticket panel's title and text; its confirmation's two lines
	/// for each of those types; its price row template's button tells the row; its cancel button, its confirmation's
	/// continue and its error's try again tell the modal.
	/// </summary>
	private static void UnifiedPurchase(UnifiedPurchaseModal p_modal)
	{
		UnifiedPurchaseListComponent l_row = Placeholder<UnifiedPurchaseListComponent>(p_modal, "m_reference");
		Message(Placeholder<UIButtonMultiTarget>(l_row, "m_genericButton"), l_row, "Buy");
		Message(p_modal.transform.Find("m_goCancelButton").gameObject.AddComponent<UIButtonMultiTarget>(), p_modal, "OnCancelClick");
		Message(Child(p_modal.transform.Find("m_confirmation"), "continue").gameObject.AddComponent<UIButtonMultiTarget>(), p_modal, "OnContinueClick");
		Message(Child(p_modal.transform.Find("m_goError"), "try_again").gameObject.AddComponent<UIButtonMultiTarget>(), p_modal, "OnTryAgainClick");
		List<UnifiedBuyItemComponent> l_panels = new List<UnifiedBuyItemComponent>
		{
			BuyPanel<UnifiedBuyHeroComponent>(p_modal, PurchaseType.Hero),
			BuyPanel<UnifiedBuyWeaponComponent>(p_modal, PurchaseType.Weapon),
			BuyPanel<UnifiedBuyBoostComponent>(p_modal, PurchaseType.Boost),
			BuyPanel<UnifiedBuyRespecComponent>(p_modal, PurchaseType.Respec),
			BuyPanel<UnifiedBuyLevelComponent>(p_modal, PurchaseType.LevelUp),
			BuyPanel<UnifiedBuyLoadoutComponent>(p_modal, PurchaseType.Loadout),
			BuyPanel<UnifiedBuySkinComponent>(p_modal, PurchaseType.Skin),
			BuyPanel<UnifiedBuyWeaponLevelGateComponent>(p_modal, PurchaseType.WeaponLevelGate),
			BuyPanel<UnifiedBuyEventTicketComponent>(p_modal, PurchaseType.SeasonEventToken)
		};
		SetField(p_modal, "m_leftComponentList", l_panels);
		// The ticket panel's own lines (the code sets none): purchase_seasoneventtoken_title and _description.
		Transform l_tickets = p_modal.transform.Find("left_seasoneventtoken");
		Placeholder<UILabel>(l_tickets, "m_titleLabel").gameObject.AddComponent<UILocalize>().key = "purchase_seasoneventtoken_title";
		Placeholder<UILabel>(l_tickets, "m_descriptionLabel").gameObject.AddComponent<UILocalize>().key = "purchase_seasoneventtoken_description";
		// The lines' keys: purchase_confirmation_<type>_title and _description.
		List<UnifiedConfirmationComponent.ConfirmationInfoHolder> l_lines = new List<UnifiedConfirmationComponent.ConfirmationInfoHolder>();
		foreach (UnifiedBuyItemComponent l_panel in l_panels)
		{
			string l_key = "purchase_confirmation_" + l_panel.Type.ToString().ToLower();
			l_lines.Add(new UnifiedConfirmationComponent.ConfirmationInfoHolder { Type = l_panel.Type, MainKey = l_key + "_title", SecondaryKey = l_key + "_description" });
		}
		SetField(p_modal.transform.Find("m_confirmation").GetComponent<UnifiedConfirmationComponent>(), "m_list", l_lines);
	}

	private static UnifiedBuyItemComponent BuyPanel<T>(UnifiedPurchaseModal p_modal, PurchaseType p_type) where T : UnifiedBuyItemComponent
	{
		T l_panel = Host.Place<T>(PathOf(p_modal.transform) + "/left_" + p_type.ToString().ToLower());
		l_panel.Type = p_type;
		l_panel.transform.Find("m_holder").gameObject.SetActive(false);
		return l_panel;
	}
	#endregion

	#region Army and hero overview
	/// <summary>Army entries a page of the army screen holds.</summary>
	private const int ARMY_PAGE = 2;

	/// <summary>
	/// The army screen: an entry per hero class of the catalog (named after it) on pages of ARMY_PAGE, with its buy part
	/// (platinum and credit prices, credit icon, premium flag), its edit part (level, free-for-premium mark) and its
	/// button, which also brings the hero overview, the hero menu and the 3D soldier in and takes the army out; a
	/// pagination button per page, and the pages' scroll panel.
	/// </summary>
	private static void Army(ArmyScreenView p_view, OverviewScreenView p_overview)
	{
		Transform l_page = null;
		for (int i = 0; i < m_heroClasses.Count; i++)
		{
			if (i % ARMY_PAGE == 0)
			{
				l_page = Child(p_view.transform, "page_" + (i / ARMY_PAGE));
			}
			Transform l_hero = Child(l_page, m_heroClasses[i].ToString().ToLower());
			l_hero.gameObject.AddComponent<ArmyViewHero>();
			Transform l_buy = Child(l_hero, "_buy_class");
			Child(l_buy, "platinum_price").gameObject.AddComponent<UILabel>();
			Child(l_buy, "credit_price").gameObject.AddComponent<UILabel>();
			Child(l_buy, "credits").gameObject.AddComponent<UISprite>();
			Child(l_buy, "flag_icon");
			Transform l_edit = Child(l_hero, "_edit_class");
			Child(l_edit, "level").gameObject.AddComponent<UILabel>();
			Child(l_edit, "free_for_premium");
			GameObject l_button = NewButton(l_hero, "button");
			CallIn(l_button, p_overview, Find<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu), Find<Soldier3dView>(BallisticUI.ViewPath.Soldier3dView));
			CallOut(l_button, p_view);
		}
		int l_pages = (m_heroClasses.Count + ARMY_PAGE - 1) / ARMY_PAGE;
		for (int i = 0; i < l_pages; i++)
		{
			PaginationButton l_pageButton = Child(p_view.transform, "page_button_" + i).gameObject.AddComponent<PaginationButton>();
			l_pageButton.gameObject.AddComponent<UIButtonMultiTarget>();
			l_pageButton.Index = i;
			p_view.PageButtons.Add(l_pageButton);
		}
		SetField(p_view.transform.Find("m_scrollPanel").GetComponent<ScrollablePanel>(), "m_elementCount", l_pages);
	}

	/// <summary>
	/// The hero overview: its class description with the buy part (its buy button telling the view) and the edit part,
	/// the level container's buy level button (telling the view), four weapon category icons (button, description,
	/// sprite), and the owned class's button (playing an animation of its parts).
	/// </summary>
	private static void Overview(OverviewScreenView p_view)
	{
		Transform l_description = Child(Child(p_view.transform, "overview"), "class_description");
		Message(NewButton(Child(l_description, "_buy_class_description"), "buy").transform, p_view, "BuyHero");
		Child(l_description, "_edit_class_description");
		Message(NewButton(p_view.transform.Find("m_heroLevelContainer"), "buy_level").transform, p_view, "BuyLevel");
		List<OverviewScreenView.OverviewIcon> l_icons = new List<OverviewScreenView.OverviewIcon>();
		for (int i = 0; i < 4; i++)
		{
			Transform l_icon = Child(p_view.transform, "category_" + i);
			OverviewScreenView.OverviewIcon l_entry = new OverviewScreenView.OverviewIcon();
			l_entry._transform = l_icon;
			l_entry.button = l_icon.gameObject.AddComponent<UIButtonMultiTarget>();
			Transform l_text = Child(l_icon, "description");
			l_text.gameObject.AddComponent<UILabel>();
			l_entry.btnDescription = l_text.gameObject.AddComponent<UILocalize>();
			l_entry.sprite = Child(l_icon, "sprite").gameObject.AddComponent<UISprite>();
			l_icons.Add(l_entry);
		}
		SetField(p_view, "ArsenalList", l_icons);
		Buttons(PathOf(p_view.transform).Substring(m_root.Length + 1), "m_classPurchasedButton");
	}

	/// <summary>
	/// The hero overview's tabs (overview, arsenal, skills, skins): an owned hero's in the overview's edit part (the
	/// menu's edit class tabs), the skills' bringing the loadout screen; a hero not owned's in its buy part, the skills'
	/// bringing the skills preview. Each is a toggle of its set that brings its screen in and takes the set's other
	/// screens out. Beside the arsenal, a watcher of each part brings the part's weapon window (the hero's weapons,
	/// or the preview) in once the arsenal shows with the part, and takes it out when not.
	/// </summary>
	private static void HeroTabs(OverviewScreenView p_overview, HeroOverviewMenu p_menu, ArsenalScreenView p_arsenal)
	{
		Transform l_description = p_overview.transform.Find("overview/class_description");
		Transform l_edit = l_description.Find("_edit_class_description");
		Transform l_buy = l_description.Find("_buy_class_description");
		Animation l_skins = Find<SkinScreenView>(BallisticUI.ViewPath.SkinView).animation;
		Placeholder<DefaultIndexComponent>(p_menu, "m_editClassButton").ListOfButtons.AddRange(Tabs(l_edit, p_arsenal.animation, Find<LoadoutScreenView>(BallisticUI.ViewPath.LoadoutsView).animation, l_skins));
		Tabs(l_buy, p_arsenal.animation, Find<SkillsPreviewScreen>(BallisticUI.ViewPath.SkillsPreviewScreen).animation, l_skins);
		WindowWatcher(p_arsenal.Window, p_arsenal.gameObject, l_edit.gameObject);
		WindowWatcher(p_arsenal.PreviewWindow, p_arsenal.gameObject, l_buy.gameObject);
	}

	/// <summary>
	/// The hero menu's back buttons, each taking the hero's screens out: back home (telling the menu, then bringing the
	/// home screen in), back to the shop's heroes (telling the menu) and back to the lobby (telling the menu, saved
	/// hidden: the lobby shows it); the onboarding's back hint saved hidden.
	/// </summary>
	private static void HeroMenu(HeroOverviewMenu p_menu)
	{
		string[] l_buttons = { "m_goBackToMain", "m_goBackToShop", "m_goBackToInviteFriends" };
		string[] l_clicks = { "OnBackClick", "BackToShopOverview", "OnBackClick" };
		for (int i = 0; i < l_buttons.Length; i++)
		{
			GameObject l_back = p_menu.transform.Find(l_buttons[i]).gameObject;
			Message(l_back.AddComponent<UIButtonMultiTarget>(), p_menu, l_clicks[i]);
			CallOut(l_back, HeroScreens());
		}
		Transform l_home = GameObject.Find(m_root).transform.Find(BallisticUI.ViewPath.MainMenu);
		if (l_home != null)
		{
			CallIn(p_menu.transform.Find("m_goBackToMain").gameObject, l_home);
		}
		p_menu.transform.Find("m_goBackToInviteFriends").gameObject.SetActive(false);
		p_menu.transform.Find("m_backButtonOnBoarding").gameObject.SetActive(false);
	}

	/// <summary>The hero's screens: the overview, its menu, the 3D soldier and the tabs' screens.</summary>
	private static BallisticScreen[] HeroScreens()
	{
		string[] l_paths = { BallisticUI.ViewPath.HeroOverviewView, BallisticUI.ViewPath.HeroOverviewMenu, BallisticUI.ViewPath.Soldier3dView, BallisticUI.ViewPath.ArsenalView,
			BallisticUI.ViewPath.LoadoutsView, BallisticUI.ViewPath.SkillsPreviewScreen, BallisticUI.ViewPath.SkinView };
		return Array.ConvertAll(l_paths, Find<BallisticScreen>);
	}

	/// <summary>
	/// The 3D soldier: the soldier (the model's parent) under its viewer, saved hidden, comes in and goes out with an
	/// animation of its own played by the soldier's call objects; the view's other call objects (its background's, the
	/// vanity loading mark's) play animations of their parts.
	/// </summary>
	private static void Soldier3d(Soldier3dView p_view)
	{
		Transform l_soldier = Child(Placeholder<SoldierViewer>(p_view, "m_viewer").transform, "soldier");
		Reference(p_view, "SoldierParent", l_soldier);
		PartCalls(p_view.transform, "m_viewer/soldier", "m_soldierInButton", "m_soldierOutButton");
		l_soldier.gameObject.SetActive(false);
		Buttons(PathOf(p_view.transform).Substring(m_root.Length + 1), "m_goCallIn", "m_goCallOut", "m_loadingVanityCallIn", "m_loadingVanityCallOut");
	}

	/// <summary>
	/// A watcher beside the arsenal that, from the frame after the watched objects are all active, brings the window in
	/// with its animation, and takes it out once they are not.
	/// </summary>
	private static void WindowWatcher(ArsenalWeaponWindow p_window, params GameObject[] p_watched)
	{
		Animation l_animation = p_window.gameObject.AddComponent<Animation>();
		NGUIListBasedAnimation l_watcher = Host.Place<NGUIListBasedAnimation>(PathOf(p_watched[0].transform) + "_" + p_window.name);
		SetField(l_watcher, "m_objectsToWatch", new List<GameObject>(p_watched));
		Reference(l_watcher, "m_objectToCallWhenEnabling", Play(Child(l_watcher.transform, "call_in").gameObject, l_animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable));
		Reference(l_watcher, "m_objectToCallWhenDisabling", Play(Child(l_watcher.transform, "call_out").gameObject, l_animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse));
	}

	/// <summary>A set of overview, arsenal, skills and skins tabs under the parent.</summary>
	private static List<UIButtonColorMultiTarget> Tabs(Transform p_parent, Animation p_arsenal, Animation p_skills, Animation p_skins)
	{
		string[] l_names = { "overview_tab", "arsenal_tab", "skills_tab", "skins_tab" };
		Animation[] l_screens = { null, p_arsenal, p_skills, p_skins };
		List<UIButtonColorMultiTarget> l_tabs = new List<UIButtonColorMultiTarget>();
		for (int i = 0; i < l_names.Length; i++)
		{
			GameObject l_tab = Toggle(p_parent, l_names[i], p_parent).gameObject;
			for (int j = 1; j < l_screens.Length; j++)
			{
				if (j == i)
				{
					Play(l_tab, l_screens[j], Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
				}
				else
				{
					Play(l_tab, l_screens[j], Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
				}
			}
			l_tabs.Add(l_tab.GetComponent<UIButtonMultiTarget>());
		}
		return l_tabs;
	}
	#endregion

	#region Lockbox popup
	/// <summary>
	/// The lockbox popup: a box of each lockbox type (its model, prize renderer and glow, its animation and the call
	/// objects playing it, those the popup waits on telling it the animation's end), the popup's own call-in and
	/// call-out (its animation, as the view's), the prize template in its grid, the popup screens with the objects each
	/// one shows and their buttons: the store's and the open-again offer's price, buy and close buttons, the claim,
	/// the daily box's claim.
	/// </summary>
	private static void LockboxPopup(LockboxPopupView p_view)
	{
		List<LockboxPopupView.LockboxUIConfig> l_configs = new List<LockboxPopupView.LockboxUIConfig>();
		foreach (LockboxType l_type in Enum.GetValues(typeof(LockboxType)))
		{
			if (l_type == LockboxType.None)
			{
				continue;
			}
			Transform l_box = Child(p_view.transform, "box_" + l_type.ToString().ToLower());
			Animation l_animation = l_box.gameObject.AddComponent<Animation>();
			LockboxPopupView.LockboxUIConfig l_config = new LockboxPopupView.LockboxUIConfig();
			l_config.Type = l_type;
			l_config.BoxObject = l_box.gameObject;
			l_config.AnimationHolder = l_animation;
			l_config.FinalPrizeRenderer = Renderer(Child(l_box, "item_image"));
			Transform l_glow = Child(l_box, "item_background");
			Renderer(l_glow);
			l_config.FinalPrizeGlow = l_glow.gameObject.AddComponent<AnimatedMaterialProperty>();
			// The call-in brings the box back in also after it was hidden (a purchase refused); the loading and hover
			// animations are waited on by none.
			l_config.LockboxCallIn = BoxCall(l_box, "call_in", l_animation, p_view);
			l_config.LockboxCallIn.GetComponent<UIButtonPlayAnimation>().ifDisabledOnPlay = EnableCondition.EnableThenPlay;
			l_config.LockboxCallOut = BoxCall(l_box, "call_out", l_animation, p_view);
			l_config.CallOpen = BoxCall(l_box, "call_open", l_animation, p_view);
			l_config.CallClose = BoxCall(l_box, "call_close", l_animation, p_view);
			l_config.CallLoading = BoxCall(l_box, "call_loading", l_animation, null);
			l_config.CallOpenAgain = BoxCall(l_box, "call_open_again", l_animation, p_view);
			l_config.CallHover = BoxCall(l_box, "call_hover", l_animation, null);
			l_config.LoadingClip = new AnimationClip();
			l_configs.Add(l_config);
		}
		SetField(p_view, "m_uiConfigs", l_configs.ToArray());

		Play(p_view.transform.Find("m_popupCallIn").gameObject, p_view.animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		Play(p_view.transform.Find("m_popupCallOut").gameObject, p_view.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);

		// The prize template lies in the prizes' grid, inside the prizes panel.
		Transform l_grid = Child(Child(p_view.transform, "prizes"), "grid");
		l_grid.gameObject.AddComponent<UIGridAlignByMiddle>();
		p_view.transform.Find("m_prizeTemplate").parent = l_grid;

		// The store's and the open-again offer's price labels, credit buttons (BuyByCredits, OpenAgainByCredits) and
		// platinum buttons (Buy, OpenAgain); the store's close (Close), the offer's close (CloseOpenAgain), the claim
		// screens' claim (Claim), the daily box's claim (ClaimDaily); the texture shown for a prize whose picture cannot
		// be had.
		Transform l_store = p_view.transform.Find("m_defaultBuyButtons");
		Transform l_again = p_view.transform.Find("m_openAgain");
		SetField(p_view, "m_priceLabels", new[] { Child(l_store, "price").gameObject.AddComponent<UILabel>(), Child(l_again, "price").gameObject.AddComponent<UILabel>() });
		SetField(p_view, "m_creditButtons", new[] { PopupButton(l_store, "credits", p_view, "BuyByCredits"), PopupButton(l_again, "credits", p_view, "OpenAgainByCredits") });
		SetField(p_view, "m_bpButtons", new[] { PopupButton(l_store, "platinum", p_view, "Buy"), PopupButton(l_again, "platinum", p_view, "OpenAgain") });
		PopupButton(l_store, "close", p_view, "Close");
		PopupButton(l_again, "close", p_view, "CloseOpenAgain");
		PopupButton(p_view.transform.Find("m_claimComponents"), "claim", p_view, "Claim");
		PopupButton(p_view.transform.Find("m_dailyLockboxComponents"), "claim", p_view, "ClaimDaily");
		SetField(p_view, "m_dummyPrizeTexture", new Texture2D(64, 32, TextureFormat.ARGB32, false));
		// The home screen's store button, which opens the shop when the popup closes on its way there (none at the end of a match).
		Transform l_home = GameObject.Find(m_root).transform.Find(BallisticUI.ViewPath.MainMenu);
		Transform l_storeButton = l_home == null ? null : Child(l_home, "store_button");
		if (l_storeButton != null)
		{
			Message(l_storeButton.gameObject.AddComponent<UIButtonMultiTarget>(), l_home.GetComponent<MainMenuScreenView>(), "OnShopClick");
		}
		Reference(p_view, "m_mainMenuStoreButton", l_storeButton == null ? null : l_storeButton.gameObject);

		SetField(p_view, "m_screenConfigurations", new List<LockboxPopupView.PopupScreenConfiguration>
		{
			PopupScreen(LockboxPopupView.LockboxPopupScreen.Daily, p_view, "m_dailyLockboxComponents"),
			PopupScreen(LockboxPopupView.LockboxPopupScreen.Store, p_view, "m_defaultBuyButtons"),
			PopupScreen(LockboxPopupView.LockboxPopupScreen.OpenAgain, p_view, "m_openAgain"),
			PopupScreen(LockboxPopupView.LockboxPopupScreen.ClaimWeapon, p_view, "m_claimComponents", "m_prizeInfoComponents"),
			PopupScreen(LockboxPopupView.LockboxPopupScreen.ClaimOther, p_view, "m_claimComponents")
		});
	}

	/// <summary>A popup screen that shows the view's objects held in the named fields.</summary>
	private static LockboxPopupView.PopupScreenConfiguration PopupScreen(LockboxPopupView.LockboxPopupScreen p_type, LockboxPopupView p_view, params string[] p_fields)
	{
		LockboxPopupView.PopupScreenConfiguration l_screen = new LockboxPopupView.PopupScreenConfiguration();
		l_screen.Type = p_type;
		l_screen.Elements = new List<LockboxPopupView.PopupScreenElement>();
		foreach (string l_field in p_fields)
		{
			l_screen.Elements.Add(new LockboxPopupView.PopupScreenElement { Obj = p_view.transform.Find(l_field).gameObject, Active = true });
		}
		return l_screen;
	}

	/// <summary>A renderer with its material on the object.</summary>
	private static MeshRenderer Renderer(Transform p_object)
	{
		MeshRenderer l_renderer = p_object.gameObject.AddComponent<MeshRenderer>();
		l_renderer.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
		return l_renderer;
	}

	/// <summary>
	/// A call object under the box that plays the box's animation and, with a popup, tells it the animation's end
	/// (AnimationFinished; no art: the frame after).
	/// </summary>
	private static GameObject BoxCall(Transform p_box, string p_name, Animation p_animation, LockboxPopupView p_popup)
	{
		UIButtonPlayAnimation l_button = Child(p_box, p_name).gameObject.AddComponent<UIButtonPlayAnimation>();
		l_button.target.Add(p_animation);
		if (p_popup != null)
		{
			l_button.eventReceiver = p_popup.gameObject;
			l_button.callWhenFinished = "AnimationFinished";
		}
		return l_button.gameObject;
	}

	/// <summary>A button of a popup screen's object that tells the popup.</summary>
	private static GameObject PopupButton(Transform p_screen, string p_name, LockboxPopupView p_popup, string p_click)
	{
		GameObject l_button = Child(p_screen, p_name).gameObject;
		Message(l_button.AddComponent<UIButtonMultiTarget>(), p_popup, p_click);
		return l_button;
	}
	#endregion

	#region Social screens
	/// <summary>
	/// The social screens of the menu (friends, news, chat, add friend): the friend row template's collider (an offline
	/// row turns it off) and the friends screen's add friend button; the chat's text field's collider and its unread
	/// counter saved hidden; the add friend modal's panels other than the search saved hidden, each panel's buttons
	/// telling the modal (send and cancel, add another and continue); the news rows' buttons telling their row (a
	/// friend request's accept and decline, a hero's skills button, which also brings the hero's screens in, its overview,
	/// menu, 3D soldier and skills screen, and takes the home screen out) and the news close button taking the
	/// notifications out; the text fields' labels; the friend icons' textures.
	/// </summary>
	private static void SocialScreens()
	{
		FriendsScreenView l_friends = Find<FriendsScreenView>(BallisticUI.ViewPath.FriendsView);
		l_friends.transform.Find("m_friendReference").gameObject.AddComponent<BoxCollider>();
		Message(Child(l_friends.transform, "add_friend").gameObject.AddComponent<UIButtonMultiTarget>(), l_friends, "OnAddFriendClick");
		Find<Transform>(BallisticUI.ViewPath.ChatView + "/m_generalInput").gameObject.AddComponent<BoxCollider>();
		Find<Transform>(BallisticUI.ViewPath.ChatView + "/m_counter").gameObject.SetActive(false);
		AddFriendModal l_addFriend = Find<AddFriendModal>(BallisticModal.ModalPath.AddFriend);
		Transform l_search = l_addFriend.transform.Find("m_goSearchPlayer");
		Transform l_invited = l_addFriend.transform.Find("m_goPlayerInvited");
		l_invited.gameObject.SetActive(false);
		l_addFriend.transform.Find("m_goExcludeFriend").gameObject.SetActive(false);
		Transform l_send = l_addFriend.transform.Find("m_btnSendRequest");
		l_send.parent = l_search;
		Message(l_send, l_addFriend, "OnSendRequestClick");
		Message(Child(l_search, "cancel").gameObject.AddComponent<UIButtonMultiTarget>(), l_addFriend, "OnCancelClick");
		Message(Child(l_invited, "add_another").gameObject.AddComponent<UIButtonMultiTarget>(), l_addFriend, "OnAddAnotherClick");
		Message(Child(l_invited, "continue").gameObject.AddComponent<UIButtonMultiTarget>(), l_addFriend, "OnContinueClick");
		// The error callout (its label) comes in and goes out by its call objects.
		PartCalls(l_addFriend.transform, "m_lblError", "m_goCallInAliasNotFound", "m_goCallOutAliasNotFound");
		NewsScreenView l_news = Find<NewsScreenView>(BallisticUI.ViewPath.NewsView);
		Transform l_request = l_news.transform.Find("m_friendRequestReference");
		Message(Child(l_request, "accept").gameObject.AddComponent<UIButtonMultiTarget>(), l_request, "Accept");
		Message(Child(l_request, "decline").gameObject.AddComponent<UIButtonMultiTarget>(), l_request, "Decline");
		Transform l_skills = l_news.transform.Find("m_reassignSkillsNotificationReference");
		GameObject l_goToSkills = Child(l_skills, "skills").gameObject;
		Message(l_goToSkills.AddComponent<UIButtonMultiTarget>(), l_skills, "GoToSkills");
		CallIn(l_goToSkills, Find<OverviewScreenView>(BallisticUI.ViewPath.HeroOverviewView), Find<HeroOverviewMenu>(BallisticUI.ViewPath.HeroOverviewMenu), Find<Soldier3dView>(BallisticUI.ViewPath.Soldier3dView), Find<LoadoutScreenView>(BallisticUI.ViewPath.LoadoutsView));
		CallOut(l_goToSkills, Find<MainMenuScreenView>(BallisticUI.ViewPath.MainMenu));
		Play(Placeholder<UIButtonMultiTarget>(l_news, "m_closeButton").gameObject, Find<NotificationsView>(BallisticUI.ViewPath.NotificationsView).animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		foreach (string l_view in new[] { BallisticUI.ViewPath.ChatView, BallisticModal.ModalPath.AddFriend })
		{
			Labels(Find<Transform>(l_view));
		}
		foreach (string l_view in new[] { BallisticUI.ViewPath.FriendsView, BallisticUI.ViewPath.NewsView, BallisticUI.ViewPath.ChatView, BallisticModal.ModalPath.AddFriend })
		{
			FriendIcons(Find<Transform>(l_view));
		}
	}

	/// <summary>Each text field of the view shows through a label of its own.</summary>
	private static void Labels(Transform p_view)
	{
		foreach (UIInput l_input in p_view.GetComponentsInChildren<UIInput>(true))
		{
			InputLabel(l_input);
		}
	}

	/// <summary>Each friend icon under the object shows the friend's picture on a texture of its own.</summary>
	private static void FriendIcons(Transform p_object)
	{
		foreach (FriendIconComponent l_icon in p_object.GetComponentsInChildren<FriendIconComponent>(true))
		{
			SetField(l_icon, "m_textures", new List<UITexture> { Child(l_icon.transform, "picture").gameObject.AddComponent<UITexture>() });
		}
	}
	#endregion

	#region Options
	/// <summary>
	/// The options screens of the current UI root as the scene wires them: the utility bar's settings, controls and
	/// graphics buttons bring their screen in and the other two out, each screen's close button takes it out; the
	/// pickers' templates are labels and their arrows scroll them, the language picker reports to the settings screen;
	/// the controls screen's parts (Controls); the graphics pickers hold the quality levels, Apply applies the
	/// resolution; the display settings modal's keep and revert buttons tell it and take it out; the utility bar's
	/// full-screen button is a toggle of its own and its buttons send their messages.
	/// </summary>
	private static void Options()
	{
		SettingsView l_settings = Find<SettingsView>(BallisticUI.ViewPath.SettingsView);
		LanguageSelectionPanel l_languages = Placeholder<LanguageSelectionPanel>(l_settings, "m_languagePanel");
		Reference(l_languages, "m_view", l_settings);
		Picker(l_languages);
		Picker(Placeholder<RegionSelectionPanel>(l_settings, "m_regionSelectionPanel"));
		Switches(Placeholder<UIButtonMultiTarget>(l_settings, "m_ingameChatButton"));

		ControlsView l_controls = Find<ControlsView>(BallisticUI.ViewPath.KeyBindingsView);
		Controls(l_controls);

		GraphicsView l_graphics = Find<GraphicsView>(BallisticUI.ViewPath.GraphicsView);
		Switches(l_graphics.VsyncButton, l_graphics.AntiAliasingButton, l_graphics.MotionBlurButton);
		ScrollablePanel l_quality = Placeholder<ScrollablePanel>(l_graphics, "m_qualityPanel");
		SetField(l_quality, "m_elementCount", Enum.GetValues(typeof(OptionPresetLevel)).Length);
		Arrows(l_quality);
		Arrows(Placeholder<ScrollablePanel>(l_graphics, "m_resolutionPanel"));
		Message(Placeholder<UIButtonMultiTarget>(l_graphics, "m_applyResolutionButton"), l_graphics, "ApplyResolution");
		DisplaySettingsModal l_display = Find<DisplaySettingsModal>(BallisticModal.ModalPath.DisplaySettingsModal);
		foreach (string l_answer in new[] { "Keep", "Revert" })
		{
			GameObject l_button = Child(l_display.transform, l_answer.ToLower()).gameObject;
			Message(l_button.AddComponent<UIButtonMultiTarget>(), l_display, l_answer);
			Play(l_button, l_display.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		}

		UtilityBarView l_bar = Find<UtilityBarView>(BallisticUI.ViewPath.UtilityBar);
		l_bar.FullscreenButton.isToggle = true;
		Reference(l_bar.FullscreenButton, "toggleGroup", null);
		Message(l_bar.FullscreenButton, l_bar, "HandleFullScreen");
		Message(l_bar.SoundButton, l_bar, "HandleSound");
		BallisticScreen[] l_screens = { l_settings, l_controls, l_graphics };
		foreach (BallisticScreen l_screen in l_screens)
		{
			GameObject l_open = Child(l_bar.transform, l_screen.name + "_button").gameObject;
			l_open.AddComponent<UIButtonMultiTarget>();
			foreach (BallisticScreen l_other in l_screens)
			{
				if (l_other == l_screen)
				{
					Play(l_open, l_other.animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
				}
				else
				{
					Play(l_open, l_other.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
				}
			}
			GameObject l_close = Child(l_screen.transform, "close").gameObject;
			l_close.AddComponent<UIButtonMultiTarget>();
			Play(l_close, l_screen.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		}
	}

	/// <summary>The actions the controls screen shows the key of, each with its key binding button.</summary>
	private static readonly KeyType[] BoundActions =
	{
		KeyType.Forward, KeyType.Backward, KeyType.Left, KeyType.Right, KeyType.Jump, KeyType.Sprint, KeyType.Crouch,
		KeyType.Shoot, KeyType.Aim, KeyType.GetPrimaryWeapon, KeyType.GetSecondaryWeapon, KeyType.WeaponSecondFunction,
		KeyType.Grenade, KeyType.Melee, KeyType.Reload, KeyType.QuickChangeWeapon, KeyType.ChatTeam, KeyType.ChatAll,
		KeyType.Scores, KeyType.Menu, KeyType.Suicide, KeyType.Action, KeyType.ToggleFullscreen
	};

	/// <summary>
	/// The controls screen: its slider reports to it and its options are switches; a key binding button for each of
	/// BoundActions (its label named after the action) brings the key binding popup in and, as the popup's animation
	/// (no art) ends at once, tells the screen it ended. The popup, saved hidden, belongs to the screen; its change
	/// binding button takes it out when clicked (the key bound, or the change given up) and, when pressed (the key is
	/// another action's), brings its conflict part in: saved hidden, the conflict's labels and its confirm button,
	/// which tells the popup and takes the popup out. The default keys button brings the default keys modal in, whose
	/// confirm button takes it out.
	/// </summary>
	private static void Controls(ControlsView p_controls)
	{
		KeyBindingPopup l_popup = p_controls.KeyBindingPopupCtl;
		Reference(l_popup, "View", p_controls);
		Reference(p_controls.SensitivitySlider, "eventReceiver", p_controls.gameObject);
		Switches(p_controls.InvertMouseButton, p_controls.keyBinding_toggle_aim, p_controls.keyBinding_toggle_crouch);
		Animation l_popupAnimation = l_popup.gameObject.AddComponent<Animation>();
		l_popup.gameObject.SetActive(false);
		foreach (KeyType l_action in BoundActions)
		{
			Transform l_key = Child(p_controls.transform, "key_" + l_action.ToString().ToLower());
			Child(l_key, "label").gameObject.AddComponent<UILabel>().gameObject.AddComponent<UILocalize>();
			KeyBindingButton l_button = l_key.gameObject.AddComponent<KeyBindingButton>();
			l_button.View = p_controls;
			l_button.Type = l_action;
			Play(l_key.gameObject, l_popupAnimation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
			Message(l_key, p_controls, "FinishedBindingPopupAnim");
		}

		Transform l_conflict = Child(l_popup.transform, "conflict");
		Animation l_conflictAnimation = l_conflict.gameObject.AddComponent<Animation>();
		l_conflict.gameObject.SetActive(false);
		l_popup.ConflictingTitle.transform.parent = l_conflict;
		l_popup.ConflictingKey.transform.parent = l_conflict;
		GameObject l_showConflict = Play(Child(l_popup.transform, "call_conflict_in").gameObject, l_conflictAnimation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		GameObject l_change = l_popup.ChangeBindingButton;
		l_change.AddComponent<UIButtonMultiTarget>();
		Message(l_change.transform, l_showConflict.transform, "OnClick");
		l_change.GetComponent<UIButtonMessage>().trigger = UIButtonMessage.Trigger.OnPress;
		GameObject l_confirm = Child(l_conflict, "confirm").gameObject;
		Message(l_confirm.AddComponent<UIButtonMultiTarget>(), l_popup, "ConfirmChange");
		foreach (GameObject l_close in new[] { l_change, l_confirm })
		{
			Play(l_close, l_conflictAnimation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
			Play(l_close, l_popupAnimation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		}

		DefaultKeysModal l_defaults = Find<DefaultKeysModal>(BallisticModal.ModalPath.DefaultKeysModal);
		Play(p_controls.DefaultKeysButton.gameObject, l_defaults.animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		Play(Placeholder<UIButtonMultiTarget>(l_defaults, "m_confirmButton").gameObject, l_defaults.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
	}

	/// <summary>Option buttons that show their option as an on/off switch.</summary>
	private static void Switches(params Component[] p_buttons)
	{
		foreach (Component l_button in p_buttons)
		{
			l_button.gameObject.AddComponent<UIOnOffButton>();
		}
	}

	/// <summary>A picker whose entries are copies of a label template, scrolled by its arrows.</summary>
	private static void Picker(ScrollablePanel p_panel)
	{
		p_panel.transform.Find("m_template").gameObject.AddComponent<UILabel>();
		Arrows(p_panel);
	}

	private static void Arrows(ScrollablePanel p_panel)
	{
		Message(Placeholder<UIButtonMultiTarget>(p_panel, "m_leftButton"), p_panel, "MoveBackward");
		Message(Placeholder<UIButtonMultiTarget>(p_panel, "m_rightButton"), p_panel, "MoveForward");
	}
	#endregion
}
