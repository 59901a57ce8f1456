// The host program's match UI (UIWork_ingame) made whole where the match's screens read it: the spawn screens and their
// menu, the chats, the HUD's parts, the scoreboard, the vote kick HUD and screen, the kill cam's card, the briefing, the
// quit dialog, the AFK popup and the first match's intro.
using System;
using System.Collections.Generic;
using AnimationOrTween;
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

/// <summary>
/// The parts of the match UI's views beyond GameUI's placing: their templates, the call-in and call-out objects they
/// click, the labels they fill, the animations they play. The spawn screens' hero cards and loadout scroller, the
/// spawning modal and the match menu (its tabs to the briefing and the vote kick screen, its quit button); the match
/// chat and the HUD chat; the player HUD's call-ins for the modes and its values; the
/// crosshair, the action feedback, the minimap, the world overlays, the kill feed, the capture point HUD, the scoreboard
/// and the vote kick HUD; the kill cam's card; the skill notices shown; the briefing's map picture and team change
/// buttons; the vote kick screen's rows and sidebar; the quit dialog's buttons; the AFK popup's texts; the first match's
/// intro's Continue button.
/// </summary>
public static partial class Scenes
{
	/// <summary>The team colours of the HUD's team tweens: the MFA's blue (played back), the SMOKE's red (played forward).</summary>
	public static readonly Color Blue = new Color(0f, 0.5f, 1f);
	public static readonly Color Red = new Color(1f, 0.2f, 0f);

	#region Match UI
	/// <summary>The match UI's parts (after GameUI placed its views; see the class).</summary>
	private static void GameHud()
	{
		Transform l_root = GameObject.Find(m_root).transform;
		Host.Place<Camera>(m_root + "/Camera").gameObject.AddComponent<UICamera>();
		SpawnScreens(l_root);
		ChatView l_chat = Find<ChatView>(BallisticUI.ViewPath.IngameChat);
		Beside(l_chat, "m_callInAnimation", "m_callOutAnimation");
		InputLabel((UIInput)GetField(l_chat, "m_generalInput"));
		InputLabel((UIInput)GetField(l_chat, "m_secondaryInput"));
		HudChat(BallisticUI.ViewPath.HudChat);
		PointHud(Find<CPModeHUDView>(BallisticUI.ViewPath.CPModeHUDView));
		PlayerHud(l_root);
		Crosshair(Find<HUDCrosshairView>(BallisticUI.ViewPath.CrosshairFeedback));
		ActionFeedback(Find<ActionFeedbackHUDView>(BallisticUI.ViewPath.ActionFeedbackHUDView));
		Minimap(Find<MinimapHUDView>(BallisticUI.ViewPath.MinimapHUDView));
		WorldOverlays(Find<GameWorldHUDView>(BallisticUI.ViewPath.GameWorldHUDView));
		KillFeed(Find<NotificationsHUDView>(BallisticUI.ViewPath.NotificationsHUDView));
		Scoreboard(Find<ScoreboardScreen>(BallisticUI.ViewPath.ScoreboardView));
		VoteKickHud(Find<VoteKickHUDView>(BallisticUI.ViewPath.VoteKickHUD));
		KillCard(Find<KillCamView>(BallisticUI.ViewPath.KillCam));
		// The skill notices' panel is saved shown (no code shows it): its notices come as the skills raise them.
		Find<Transform>(BallisticUI.ViewPath.SkillNotificationsView).gameObject.SetActive(true);
		SkillNotices(Find<SkillNotificationsView>(BallisticUI.ViewPath.SkillNotificationsView));
		// The briefing's map picture shows the map's texture on its material; its team change buttons (under their
		// parent, which plays their arrow) ask for the other team.
		BriefingView l_briefing = Find<BriefingView>(BallisticUI.ViewPath.BriefingView);
		l_briefing.MapImage.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
		l_briefing.ChangeTeamButtonsParent.AddComponent<Animation>();
		foreach (GameObject l_change in new[] { l_briefing.ChangeToRedButton, l_briefing.ChangeToBluButton })
		{
			l_change.transform.parent = l_briefing.ChangeTeamButtonsParent.transform;
			Message(l_change.transform, l_briefing, "ChangeTeams");
		}
		VoteKickScreen(Find<VoteKickView>(BallisticUI.ViewPath.VoteKick));
		QuitDialog(Find<QuitGameModal>(BallisticModal.ModalPath.QuitGameModal));
		MatchMenu();
		AfkPopup(Find<ErrorHandlingModal>(BallisticModal.ModalPath.InactiveUser));
		// The intro's Continue button completes the intro, then its call-out takes the intro out.
		FirstMatchView l_intro = Find<FirstMatchView>(OnBoardingUI.ViewPath.FirstMatchView);
		Transform l_continue = Child(l_intro.transform, "continue");
		Message(l_continue, l_intro, "Continue");
		Play(l_continue.gameObject, l_intro.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
	}

	/// <summary>
	/// The skill notices' templates: each comes in by its call-in playing its animation; its call-out plays it back
	/// and, the animation ended (no art: at once), tells the notice, whose vanish tween then tells it its end.
	/// </summary>
	private static void SkillNotices(SkillNotificationsView p_view)
	{
		foreach (string l_template in new[] { "m_simpleNotification", "m_timedNotification", "m_cumulativeNotification" })
		{
			SkillNotificationComponent l_notice = (SkillNotificationComponent)GetField(p_view, l_template);
			Animation l_animation = l_notice.gameObject.AddComponent<Animation>();
			Play(Placeholder<Transform>(l_notice, "m_callIn").gameObject, l_animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
			Transform l_callOut = Placeholder<Transform>(l_notice, "m_callOut");
			Play(l_callOut.gameObject, l_animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DoNotDisable);
			Message(l_callOut, l_notice, "CallOutFinished");
			TweenScale l_vanish = Placeholder<TweenScale>(l_notice, "m_tween");
			l_vanish.enabled = false;
			l_vanish.duration = 0.25f;
			l_vanish.eventReceiver = l_notice.gameObject;
			l_vanish.callWhenFinished = "TweenFinished";
		}
	}

	/// <summary>
	/// The spawn screens: each with its spawning modal call-in beside it under the root (clicked while the screen is
	/// hidden), a card per hero class (its unlocked button sends the card its click), the loadout scroller's label
	/// template and its next button (moving it on), its Spawn button; the spawning modal's team label, countdown label
	/// and call-out.
	/// </summary>
	private static void SpawnScreens(Transform p_root)
	{
		SpawningModal l_modal = Find<SpawningModal>(BallisticModal.ModalPath.SpawningModal);
		foreach (string l_spawn in new[] { BallisticUI.ViewPath.SpawnView, BallisticUI.ViewPath.SimplifiedSpawnView })
		{
			SpawnView l_view = Find<SpawnView>(l_spawn);
			GameObject l_modalCallIn = (GameObject)GetField(l_view, "m_modalCallIn");
			Play(l_modalCallIn, l_modal.animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
			l_modalCallIn.transform.parent = p_root;
			Transform l_heroes = ((SpawnHeroesPanel)GetField(l_view, "m_heroes")).transform;
			foreach (HeroClass l_class in Enum.GetValues(typeof(HeroClass)))
			{
				SoldierButton l_card = Child(l_heroes, l_class.ToString()).gameObject.AddComponent<SoldierButton>();
				l_card.HeroIdentifier = l_class;
				l_card.Unlocked = Child(l_card.transform, "unlocked").gameObject.AddComponent<UIButtonMultiTarget>();
				Message(l_card.Unlocked, l_card, "HandleClick");
				l_card.Locked = Child(l_card.transform, "locked").gameObject;
			}
			SpawnLoadoutSelectionPanel l_loadouts = (SpawnLoadoutSelectionPanel)GetField(l_view, "m_loadouts");
			((UILabel)GetField(l_loadouts, "m_lblTemplate")).transform.parent = l_loadouts.transform;
			ScrollablePanel l_scroller = (ScrollablePanel)GetField(l_loadouts, "m_panel");
			Message((UIButtonMultiTarget)GetField(l_scroller, "m_rightButton"), l_scroller, "MoveForward");
			Message((UIButtonMultiTarget)GetField(l_view, "m_respawnButton"), l_view, "Spawn");
		}
		l_modal.TeamNameTween.gameObject.AddComponent<UILabel>();
		l_modal.SpawnCountdownLabel.Add(Child(l_modal.transform, "countdown").gameObject.AddComponent<UILabel>());
		CallObject(l_modal, "m_callViewOut", Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		// Its cancel button: the player no longer waits to spawn, and the modal goes.
		Transform l_cancel = Child(l_modal.transform, "cancel");
		Message(l_cancel.gameObject.AddComponent<UIButtonMultiTarget>(), l_modal, "CancelSpawn");
		Play(l_cancel.gameObject, l_modal.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
	}

	/// <summary>
	/// The match menu (the spawn screens' menu bar, MenuBriefingView): the spawn screens' call-ins bring it in with them,
	/// their call-outs take it out with the screens it opened; its tabs bring in the briefing or the vote kick screen
	/// (taking the other out) or go back to the soldier (taking both out); its quit button brings the quit dialog in.
	/// </summary>
	private static void MatchMenu()
	{
		MenuBriefingView l_menu = Find<MenuBriefingView>(BallisticUI.ViewPath.MenuBriefingView);
		Animation l_briefing = Find<Animation>(BallisticUI.ViewPath.BriefingView);
		Animation l_voteKick = Find<Animation>(BallisticUI.ViewPath.VoteKick);
		foreach (string l_spawn in new[] { BallisticUI.ViewPath.SpawnView, BallisticUI.ViewPath.SimplifiedSpawnView })
		{
			SpawnView l_view = Find<SpawnView>(l_spawn);
			((GameObject)GetField(l_view, "m_callViewIn")).GetComponent<UIButtonPlayAnimation>().target.Add(l_menu.animation);
			((GameObject)GetField(l_view, "m_callViewOut")).GetComponent<UIButtonPlayAnimation>().target.AddRange(new[] { l_menu.animation, l_briefing, l_voteKick });
		}
		Tab(l_menu, "briefing", l_briefing, l_voteKick);
		Tab(l_menu, "vote_kick", l_voteKick, l_briefing);
		Tab(l_menu, "soldier", null, l_briefing, l_voteKick);
		Play(Child(l_menu.transform, "quit").gameObject, Find<Animation>(BallisticModal.ModalPath.QuitGameModal), Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
	}

	/// <summary>A tab of the match menu: it brings p_screen in (when given) and takes the others out.</summary>
	private static void Tab(MenuBriefingView p_menu, string p_name, Animation p_screen, params Animation[] p_others)
	{
		GameObject l_tab = Child(p_menu.transform, p_name).gameObject;
		if (p_screen != null)
		{
			Play(l_tab, p_screen, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		}
		UIButtonPlayAnimation l_out = l_tab.AddComponent<UIButtonPlayAnimation>();
		l_out.target.AddRange(p_others);
		l_out.playDirection = Direction.Reverse;
		l_out.disableWhenFinished = DisableCondition.DisableAfterReverse;
	}

	/// <summary>
	/// The vote kick screen: its player row template (saved hidden) with its kick button in the kick group, kicking the
	/// row's player; the sidebar's yes and no buttons answering the running vote.
	/// </summary>
	private static void VoteKickScreen(VoteKickView p_view)
	{
		VoteKickPlayerEntry l_row = p_view.PlayerTemplate;
		l_row.KickButton.transform.parent = l_row.KickButtonGroup.transform;
		Message(l_row.KickButton, p_view, "PlayerKick");
		l_row.gameObject.SetActive(false);
		Message(Child(p_view.SidebarVoteButtons.transform, "yes").gameObject.AddComponent<UIButtonMultiTarget>(), p_view, "VoteYes");
		Message(Child(p_view.SidebarVoteButtons.transform, "no").gameObject.AddComponent<UIButtonMultiTarget>(), p_view, "VoteNo");
	}

	/// <summary>The quit dialog: its Quit button leaves the match, its cancel button takes it out.</summary>
	private static void QuitDialog(QuitGameModal p_dialog)
	{
		Message(Child(p_dialog.transform, "quit").gameObject.AddComponent<UIButtonMultiTarget>(), p_dialog, "QuitGame");
		Play(Child(p_dialog.transform, "cancel").gameObject, p_dialog.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
	}

	/// <summary>
	/// The popup of a player taken out of the match for being idle: its title and text (their keys' texts); its continue
	/// button is an error popup's (ErrorModals).
	/// </summary>
	private static void AfkPopup(ErrorHandlingModal p_popup)
	{
		Placeholder<UILabel>(p_popup, "m_title").gameObject.AddComponent<UILocalize>().key = "inactive_user_title";
		Placeholder<UILabel>(p_popup, "m_description").gameObject.AddComponent<UILocalize>().key = "inactive_user_description";
	}

	/// <summary>
	/// A HUD chat (the match's, or the end's at p_path under the current root): its call-in and call-out playing its
	/// animation, beside it under the root (the chat clicks them while it is off); its input's label; a font on its
	/// line template's labels (a line's layout measures its text).
	/// </summary>
	private static void HudChat(string p_path)
	{
		HudChatView l_chat = Find<HudChatView>(p_path);
		CallObject(l_chat, "m_callInAnimation", Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		CallObject(l_chat, "m_callOutAnimation", Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		Beside(l_chat, "m_callInAnimation", "m_callOutAnimation");
		InputLabel((UIInput)GetField(l_chat, "m_inputField"));
		UIFont l_font = Child(l_chat.transform, "font").gameObject.AddComponent<UIFont>();
		ChatLineComponent l_line = (ChatLineComponent)GetField(l_chat, "m_chatLine");
		foreach (string l_label in new[] { "m_message", "m_redTeamPlayerNameBackground", "m_blueTeamPlayerNameBackground" })
		{
			((UILabel)GetField(l_line, l_label)).font = l_font;
		}
	}

	/// <summary>A text field's label, which shows its text.</summary>
	private static void InputLabel(UIInput p_input)
	{
		p_input.label = Child(p_input.transform, "label").gameObject.AddComponent<UILabel>();
	}
	#endregion

	#region HUD
	/// <summary>
	/// The player HUD: its call-ins (beside it, clicked while the HUD is hidden) bringing in the HUD with its parts (the
	/// minimap, the world overlays, the crosshair, the action feedback and the capture point HUD with the time left; in
	/// free for all the latter's score and place too), its call-out taking them out; a colour gradient and critical mark on the health bar; three equipment slots; a
	/// team tween.
	/// </summary>
	private static void PlayerHud(Transform p_root)
	{
		PlayerHUDView l_hud = Find<PlayerHUDView>(BallisticUI.ViewPath.PlayerHUDView);
		l_hud.gameObject.AddComponent<UIPanel>();
		List<Animation> l_parts = new List<Animation>();
		string[] l_partPaths = { BallisticUI.ViewPath.MinimapHUDView, BallisticUI.ViewPath.GameWorldHUDView, BallisticUI.ViewPath.CrosshairFeedback, BallisticUI.ViewPath.ActionFeedbackHUDView };
		foreach (string l_part in l_partPaths)
		{
			l_parts.Add(Find<Animation>(l_part));
		}
		CPModeHUDView l_points = Find<CPModeHUDView>(BallisticUI.ViewPath.CPModeHUDView);
		l_parts.Add(l_points.animation);
		List<GameModeType> l_captureModes = new List<GameModeType> { GameModeType.Conquest, GameModeType.KingOfTheHill };
		List<GameModeType> l_freeForAll = new List<GameModeType> { GameModeType.FreeForAll };
		List<PlayerHUDView.CallInPairing> l_callIns = (List<PlayerHUDView.CallInPairing>)GetField(l_hud, "m_callIns");
		List<GameModeType> l_otherModes = new List<GameModeType>((GameModeType[])Enum.GetValues(typeof(GameModeType)));
		l_otherModes.RemoveAll(p_mode => l_captureModes.Contains(p_mode) || l_freeForAll.Contains(p_mode));
		l_callIns.Add(HudCallIn(p_root, "call_in_hud", l_hud, l_parts, l_otherModes));
		l_callIns.Add(HudCallIn(p_root, "call_in_hud_capture", l_hud, l_parts, l_captureModes));
		PlayerHUDView.CallInPairing l_ffa = HudCallIn(p_root, "call_in_hud_ffa", l_hud, l_parts, l_freeForAll);
		l_ffa.CallIn.GetComponent<UIButtonPlayAnimation>().target.Add(((GameObject)GetField(l_points, "m_goFFA")).animation);
		l_callIns.Add(l_ffa);
		l_hud.transform.Find("m_callOut").GetComponent<UIButtonPlayAnimation>().target.AddRange(l_parts);

		PlayerHUDView.HUDValue l_health = (PlayerHUDView.HUDValue)GetField(l_hud, "Health");
		l_health.Bar = Child(l_hud.transform, "health_bar");
		l_health.Bar.gameObject.AddComponent<UISprite>();
		TweenColor l_gradient = l_health.Bar.gameObject.AddComponent<TweenColor>();
		l_gradient.from = Color.green;
		l_gradient.to = Color.red;
		l_gradient.enabled = false;
		l_health.ColorGradient.Add(l_gradient);
		l_health.CriticalThreshold = 0.25f;
		l_health.NumDigits = 3;
		List<PlayerHUDView.HUDEquipment> l_equipment = (List<PlayerHUDView.HUDEquipment>)GetField(l_hud, "Equipment");
		for (int i = 0; i < 3; i++)
		{
			PlayerHUDView.HUDEquipment l_slot = new PlayerHUDView.HUDEquipment();
			l_slot.Group = Child(l_hud.transform, "equipment" + i).gameObject;
			l_slot.Icon = Child(l_slot.Group.transform, "icon").gameObject.AddComponent<UISprite>();
			l_equipment.Add(l_slot);
		}
		((List<UITweener>)GetField(l_hud, "TeamTweens")).Add(TeamTween(Child(l_hud.transform, "team").gameObject));
	}

	/// <summary>A call-in of the player HUD for those modes, under the root: it brings in the HUD and the parts.</summary>
	private static PlayerHUDView.CallInPairing HudCallIn(Transform p_root, string p_name, PlayerHUDView p_hud, List<Animation> p_parts,
		List<GameModeType> p_modes)
	{
		GameObject l_callIn = Child(p_root, p_name).gameObject;
		Play(l_callIn, p_hud.animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		l_callIn.GetComponent<UIButtonPlayAnimation>().target.AddRange(p_parts);
		return new PlayerHUDView.CallInPairing { CallIn = l_callIn, GameModes = p_modes };
	}

	/// <summary>
	/// The crosshair: its panel, the default crosshair (four parts spreading from the centre, 50 units a unit of offset,
	/// 2 at least; still, moving and crouching spreads), the hit feedback panel playing the kill flash (0.5 seconds).
	/// </summary>
	private static void Crosshair(HUDCrosshairView p_view)
	{
		p_view.gameObject.AddComponent<UIPanel>();
		HUDCrosshairView.Crosshair l_default = new HUDCrosshairView.Crosshair();
		l_default.Type = AimData.CrosshairType.Default;
		l_default.Root = Child(p_view.transform, "default").gameObject;
		l_default.PrecisionParts = new List<Transform>();
		l_default.MovingParts = new List<Transform>();
		l_default.StillParts = new List<Transform>();
		l_default.TintedSprites = new List<UISprite>();
		l_default.TintedTextures = new List<UITexture>();
		l_default.PrecisionDirections = new List<Vector3>();
		l_default.MovingDirections = new List<Vector3>();
		Vector3[] l_directions = { Vector3.up, Vector3.down, Vector3.left, Vector3.right };
		string[] l_names = { "top", "bottom", "left", "right" };
		for (int i = 0; i < l_directions.Length; i++)
		{
			Transform l_part = Child(l_default.Root.transform, l_names[i]);
			l_part.localPosition = l_directions[i];
			l_default.PrecisionParts.Add(l_part);
			l_default.TintedSprites.Add(l_part.gameObject.AddComponent<UISprite>());
		}
		Transform l_ring = Child(l_default.Root.transform, "ring");
		l_ring.localPosition = Vector3.up;
		l_default.MovingParts.Add(l_ring);
		l_default.ScreenFactor = 50f;
		l_default.MinSpread = 2f;
		l_default.AdaptSpeed = 1000f;
		l_default.StillSpread = 5f;
		l_default.MovingSpread = 10f;
		l_default.CrouchingSpread = 3f;
		l_default.MovingAdaptSpeed = 1000f;
		((List<HUDCrosshairView.Crosshair>)GetField(p_view, "m_crosshairList")).Add(l_default);
		Animation l_flash = ((UIPanel)GetField(p_view, "m_pnlHitFeedbackDefault")).gameObject.AddComponent<Animation>();
		AnimationClip l_kill = Clip("kill_flash", 0.5f);
		l_flash.AddClip(l_kill, l_kill.name);
		SetField(p_view, "m_animKillAnimationClip", l_kill);
	}

	/// <summary>
	/// The action feedback: its notice template (a label, a call-in playing the notice's animation, the team tween on
	/// the label) 40 units apart; the invincible, low ammo and no ammo signs, each shown by its call-in and hidden by its
	/// call-out; the low ammo label's text key.
	/// </summary>
	private static void ActionFeedback(ActionFeedbackHUDView p_view)
	{
		p_view.NotificationRoot.AddComponent<Animation>();
		p_view.NotificationLabel.transform.parent = p_view.NotificationRoot.transform;
		p_view.CallIn.transform.parent = p_view.NotificationRoot.transform;
		p_view.CallIn.AddComponent<UIButtonPlayAnimation>().target.Add(p_view.NotificationRoot.animation);
		p_view.TeamTweens.Add(TeamTween(p_view.NotificationLabel.gameObject));
		p_view.VerticalSpacing = 40f;
		Sign(p_view, p_view.InvincibleCallIn, p_view.InvincibleCallOut, "invincible");
		Sign(p_view, p_view.LowAmmoCallIn, p_view.LowAmmoCallOut, "low_ammo");
		Sign(p_view, p_view.NoAmmoCallIn, p_view.NoAmmoCallOut, "no_ammo");
		KeyHolder(p_view.LowAmmoLabel, "hud_low_ammo");
	}

	/// <summary>A sign of the action feedback (hidden), shown by its call-in and hidden by its call-out.</summary>
	private static void Sign(ActionFeedbackHUDView p_view, GameObject p_callIn, GameObject p_callOut, string p_name)
	{
		Transform l_sign = Child(p_view.transform, p_name);
		Animation l_animation = l_sign.gameObject.AddComponent<Animation>();
		l_sign.gameObject.SetActive(false);
		Play(p_callIn, l_animation, Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		Play(p_callOut, l_animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
	}

	/// <summary>
	/// The text key of a label the code fills itself (the key's text with the key to press): the label's UILocalize
	/// only holds the key, switched off so that it does not put the bare text over the code's.
	/// </summary>
	private static void KeyHolder(UILabel p_label, string p_key)
	{
		UILocalize l_localize = p_label.gameObject.AddComponent<UILocalize>();
		l_localize.key = p_key;
		l_localize.enabled = false;
	}

	/// <summary>
	/// The minimap: the floor template (a texture with its fade and a team tween) under the map root, the point, enemy
	/// and friend templates under the info root (the point's icon under it, the others with an icon and a glow), the
	/// clamping corners far apart, the team label.
	/// </summary>
	private static void Minimap(MinimapHUDView p_view)
	{
		GameObject l_levelTemplate = (GameObject)GetField(p_view, "m_levelTemplate");
		l_levelTemplate.transform.parent = Child(p_view.transform, "map_root");
		l_levelTemplate.AddComponent<UITexture>();
		l_levelTemplate.AddComponent<TweenAlpha>().enabled = false;
		TeamTween(Child(l_levelTemplate.transform, "team").gameObject);
		Transform l_info = Child(p_view.transform, "info_root");
		GameObject l_pointTemplate = (GameObject)GetField(p_view, "m_pointTemplate");
		l_pointTemplate.transform.parent = l_info;
		UISprite l_pointIcon = (UISprite)GetField(p_view, "m_pointIconTemplate");
		// Named as the players' icons' sprite is: a dead player's mark is looked up at the point icon's path.
		l_pointIcon.name = "icon";
		l_pointIcon.transform.parent = l_pointTemplate.transform;
		l_pointIcon.spriteName = "capture_point_A";
		TeamTween(l_pointIcon.gameObject);
		foreach (string l_template in new[] { "m_enemyTemplate", "m_friendTemplate" })
		{
			GameObject l_icon = (GameObject)GetField(p_view, l_template);
			l_icon.transform.parent = l_info;
			Child(l_icon.transform, "icon").gameObject.AddComponent<UISprite>();
			Child(l_icon.transform, "bg").gameObject.AddComponent<UISprite>();
		}
		((Transform)GetField(p_view, "m_clampBottomLeft")).position = new Vector3(-1000f, -1000f, 0f);
		((Transform)GetField(p_view, "m_clampTopRight")).position = new Vector3(1000f, 1000f, 0f);
		((List<UILabel>)GetField(p_view, "m_teamName")).Add(Child(p_view.transform, "team_name").gameObject.AddComponent<UILabel>());
	}

	/// <summary>
	/// The world overlays: each template named after what it marks, its parts under its template root (the capture
	/// point's name, fills with their colour tweens and arrow; the name tag's name, health and armor fills and panel; the
	/// kill icon's panel; the hit numbers' panel and values; the damage arrow's animation; the grenade icon's arrow; the
	/// blockers' and stations' panels, the stations' key label and its text key), the distances over which the markers
	/// shrink and fade, the screen's edges.
	/// </summary>
	private static void WorldOverlays(GameWorldHUDView p_view)
	{
		GameWorldHUDView.CapturePoints l_points = (GameWorldHUDView.CapturePoints)GetField(p_view, "m_capturePoints");
		l_points.TemplateRoot.name = "point_marker";
		l_points.StartShrinkDistance = 10f;
		l_points.EndShrinkDistance = 100f;
		l_points.StartShrinkScale = 1f;
		l_points.EndShrinkScale = 0.5f;
		Under(l_points.TemplateRoot, l_points.NameLabel, l_points.OwnerFill, l_points.ContestantFill, l_points.ArrowPivot);
		l_points.OwnerFill.gameObject.AddComponent<TweenColor>().enabled = false;
		l_points.ContestantFill.gameObject.AddComponent<TweenColor>().enabled = false;
		l_points.TemplateRoot.AddComponent<UIPanel>();
		GameWorldHUDView.PlayerOverlays l_tags = (GameWorldHUDView.PlayerOverlays)GetField(p_view, "m_playerOverlays");
		l_tags.TemplateRoot.name = "name_tag";
		l_tags.StartShrinkDistance = 10f;
		l_tags.EndShrinkDistance = 60f;
		l_tags.TemplateRoot.AddComponent<UIPanel>();
		// The tag's party panel, the second panel of the template.
		Child(l_tags.TemplateRoot.transform, "party").gameObject.AddComponent<UIPanel>();
		l_tags.NameLabels.Add(Child(l_tags.TemplateRoot.transform, "name").gameObject.AddComponent<UILabel>());
		Under(l_tags.TemplateRoot, l_tags.HealthFill, l_tags.ArmorFill);
		GameWorldHUDView.KillIcons l_kills = (GameWorldHUDView.KillIcons)GetField(p_view, "m_killIcons");
		l_kills.TemplateRoot.name = "kill_icon";
		l_kills.TemplateRoot.AddComponent<UIPanel>();
		l_kills.TimeToStartFade = 1f;
		l_kills.FadeDuration = 1f;
		GameWorldHUDView.HitParticles l_hits = (GameWorldHUDView.HitParticles)GetField(p_view, "m_hitParticles");
		l_hits.TemplateList.AddComponent<UIPanel>();
		l_hits.TimeToHide = 1f;
		l_hits.ValueHealth.transform.parent = l_hits.TemplateHealth.transform;
		l_hits.ValueArmor.transform.parent = l_hits.TemplateArmor.transform;
		l_hits.ValueCritical.transform.parent = l_hits.TemplateCritical.transform;
		GameWorldHUDView.DamageFeedbacks l_damage = (GameWorldHUDView.DamageFeedbacks)GetField(p_view, "m_damageFeedbacks");
		l_damage.TemplateRoot.name = "damage_arrow";
		Animation l_arrow = l_damage.TemplateRoot.AddComponent<Animation>();
		AnimationClip l_flash = Clip("damage", 1f);
		l_arrow.AddClip(l_flash, l_flash.name);
		l_arrow.clip = l_flash;
		l_damage.TemplateRoot.SetActive(false);
		GameWorldHUDView.GrenadeIcons l_grenades = (GameWorldHUDView.GrenadeIcons)GetField(p_view, "m_grenadeIcons");
		l_grenades.TemplateRoot.name = "grenade_icon";
		Under(l_grenades.TemplateRoot, l_grenades.ArrowPivot);
		GameWorldHUDView.BlockerOverlays l_blockers = (GameWorldHUDView.BlockerOverlays)GetField(p_view, "m_blockerOverlays");
		l_blockers.StartShrinkDistance = 10f;
		l_blockers.EndShrinkDistance = 60f;
		l_blockers.EndShrinkScale = 0.5f;
		l_blockers.StartFadeDistance = 40f;
		l_blockers.EndFadeDistance = 80f;
		l_blockers.TemplateSafeBlue.AddComponent<UIPanel>();
		l_blockers.TemplateBlockerBlue.AddComponent<UIPanel>();
		l_blockers.TemplateSafeRed.AddComponent<UIPanel>();
		l_blockers.TemplateBlockerRed.AddComponent<UIPanel>();
		GameWorldHUDView.ResupplyStations l_stations = (GameWorldHUDView.ResupplyStations)GetField(p_view, "m_resupplyStations");
		l_stations.OverlayHeight = 1.5f;
		l_stations.StartShrinkDistance = 10f;
		l_stations.EndShrinkDistance = 60f;
		l_stations.EndShrinkScale = 0.5f;
		l_stations.StartFadeDistance = 40f;
		l_stations.EndFadeDistance = 80f;
		l_stations.TemplateNear.AddComponent<UIPanel>();
		l_stations.TemplateFar.AddComponent<UIPanel>();
		Under(l_stations.TemplateNear, l_stations.PressKeyLabel);
		KeyHolder(l_stations.PressKeyLabel, "hud_press_to_resupply");
		p_view.ScreenLeftReference.localPosition = new Vector3(-600f, 0f, 0f);
		p_view.ScreenRightReference.localPosition = new Vector3(600f, 0f, 0f);
		p_view.ScreenTopReference.localPosition = new Vector3(0f, 400f, 0f);
		p_view.ScreenBottomReference.localPosition = new Vector3(0f, -400f, 0f);
	}

	/// <summary>
	/// The kill feed: its fade, its notice template 30 units high with its parts (the agent's names, the action line,
	/// the weapon and victim line); up 5 seconds after its last notice, each notice scrolling in for a quarter second.
	/// </summary>
	private static void KillFeed(NotificationsHUDView p_feed)
	{
		p_feed.gameObject.AddComponent<TweenAlpha>();
		Transform l_template = Child(p_feed.transform, "notification");
		SetField(p_feed, "m_notificationTemplate", l_template.gameObject);
		SetField(p_feed, "m_notificationHeight", 30f);
		SetField(p_feed, "m_timeToShowList", 5f);
		SetField(p_feed, "m_notificationShowTime", 0.25f);
		SetField(p_feed, "m_notificationShowCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
		NotificationsHUDView._AgentPlayer l_agent = new NotificationsHUDView._AgentPlayer();
		// The names are saved hidden: a notice shows the one of its player's team.
		l_agent.AgentNameBlue = Child(l_template, "agent_blue").gameObject.AddComponent<UILabel>();
		l_agent.AgentNameRed = Child(l_template, "agent_red").gameObject.AddComponent<UILabel>();
		l_agent.AgentNameBlue.gameObject.SetActive(false);
		l_agent.AgentNameRed.gameObject.SetActive(false);
		SetField(p_feed, "m_agentPlayer", l_agent);
		NotificationsHUDView._ActionSelf l_self = new NotificationsHUDView._ActionSelf();
		l_self.Group = Child(l_template, "self").gameObject;
		l_self.ActionLabel = Child(l_self.Group.transform, "action").gameObject.AddComponent<UILabel>();
		l_self.ActionLabel.gameObject.AddComponent<TweenColor>();
		SetField(p_feed, "m_actionSelf", l_self);
		NotificationsHUDView._ActionVictim l_victim = new NotificationsHUDView._ActionVictim();
		l_victim.Group = Child(l_template, "victim").gameObject;
		l_victim.WeaponIcon = Child(l_victim.Group.transform, "weapon").gameObject.AddComponent<UISprite>();
		l_victim.WeaponIconGlow = Child(l_victim.Group.transform, "weapon_glow").gameObject.AddComponent<UISprite>();
		l_victim.WeaponIconGlow.gameObject.AddComponent<TweenColor>();
		l_victim.VictimNameBlue = Child(l_victim.Group.transform, "victim_blue").gameObject.AddComponent<UILabel>();
		l_victim.VictimNameRed = Child(l_victim.Group.transform, "victim_red").gameObject.AddComponent<UILabel>();
		l_victim.VictimNameBlue.gameObject.SetActive(false);
		l_victim.VictimNameRed.gameObject.SetActive(false);
		SetField(p_feed, "m_actionVictim", l_victim);
	}

	/// <summary>
	/// The capture point HUD: its time left label; the free for all's group (saved hidden, its animation bringing it in)
	/// with the player's score and place; its point template (a point with its first-time scale tween, its call-in effects shown by
	/// the point's animation, its owner fill with the team colour tween, its claim fill with the contestant's colour
	/// tween and its letter) and its capture callouts (each call-in playing its team's callout, the call-out taking it
	/// back; shown 2 seconds).
	/// </summary>
	private static void PointHud(CPModeHUDView p_hud)
	{
		((List<UILabel>)GetField(p_hud, "m_timer")).Add(Child(p_hud.transform, "timer").gameObject.AddComponent<UILabel>());
		GameObject l_ffa = (GameObject)GetField(p_hud, "m_goFFA");
		l_ffa.AddComponent<Animation>();
		((List<UILabel>)GetField(p_hud, "m_lblFFAScore")).Add(Child(l_ffa.transform, "score").gameObject.AddComponent<UILabel>());
		((List<UILabel>)GetField(p_hud, "m_lblFFAPosition")).Add(Child(l_ffa.transform, "position").gameObject.AddComponent<UILabel>());
		l_ffa.SetActive(false);
		CPModeHUDView.Point l_template = new CPModeHUDView.Point();
		l_template.Root = Child(p_hud.transform, "point").gameObject;
		Transform l_root = l_template.Root.transform;
		l_template.FirstTimeTween = Child(l_root, "first_time").gameObject.AddComponent<TweenScale>();
		l_template.CallInEffectRed = Child(l_root, "call_in_red").gameObject;
		l_template.CallInEffectBlue = Child(l_root, "call_in_blue").gameObject;
		l_template.CallInEffectRed.SetActive(false);
		l_template.CallInEffectBlue.SetActive(false);
		l_template.FillBack = Child(l_root, "fill_back").gameObject.AddComponent<UISprite>();
		l_template.FillBack.gameObject.AddComponent<TweenColor>();
		l_template.FillFront = Child(l_root, "fill_front").gameObject.AddComponent<UISprite>();
		l_template.FillFront.gameObject.AddComponent<TweenColor>();
		l_template.Icon = Child(l_root, "icon").gameObject.AddComponent<UILabel>();
		l_template.TeamTweens = new List<UITweener>();
		SetField(p_hud, "m_pointTemplate", l_template);
		CPModeHUDView.Feedbacks l_feedbacks = (CPModeHUDView.Feedbacks)GetField(p_hud, "m_feedbacks");
		Animation l_blue = l_feedbacks.BlueFeedbackRoot.AddComponent<Animation>();
		Animation l_red = l_feedbacks.RedFeedbackRoot.AddComponent<Animation>();
		l_feedbacks.CallInBlue.AddComponent<UIButtonPlayAnimation>().target.Add(l_blue);
		l_feedbacks.CallInRed.AddComponent<UIButtonPlayAnimation>().target.Add(l_red);
		UIButtonPlayAnimation l_callOut = l_feedbacks.CallOut.AddComponent<UIButtonPlayAnimation>();
		l_callOut.target.Add(l_blue);
		l_callOut.target.Add(l_red);
		l_callOut.playDirection = Direction.Reverse;
		l_feedbacks.Duration = 2f;
	}

	/// <summary>
	/// The scoreboard: the team table's row colours (grey, the player's yellow) and row template (its add-friend parts
	/// under it), the free for all table the same.
	/// </summary>
	private static void Scoreboard(ScoreboardScreen p_view)
	{
		foreach (string l_table in new[] { "m_teamScoreBoard", "m_FFAScoreBoard" })
		{
			ScoreBoardComponent l_board = (ScoreBoardComponent)GetField(p_view, l_table);
			l_board.NormalColor = new Color(0.8f, 0.8f, 0.8f);
			l_board.HighlightedColor = Color.yellow;
			ScoreTableCell l_row = (ScoreTableCell)GetField(l_board, "m_reference");
			foreach (string l_part in new[] { "m_goFriendAdded", "m_goAddFriendButton", "m_goRequestPending" })
			{
				((GameObject)GetField(l_row, l_part)).transform.parent = l_row.transform;
			}
		}
	}

	/// <summary>
	/// The vote kick HUD: a caller and a target label in its voting group, its show and hide animation with its call-in
	/// and call-out playing it (beside it under the root: clicked while it is hidden).
	/// </summary>
	private static void VoteKickHud(VoteKickHUDView p_hud)
	{
		CallObject(p_hud, "CallIn", Direction.Forward, EnableCondition.EnableThenPlay, DisableCondition.DoNotDisable);
		CallObject(p_hud, "CallOut", Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		Beside(p_hud, "CallIn", "CallOut");
		p_hud.VoteCallerNickname.Add(Child(p_hud.VotingGroup.transform, "caller").gameObject.AddComponent<UILabel>());
		p_hud.VoteTargetNickname.Add(Child(p_hud.VotingGroup.transform, "target").gameObject.AddComponent<UILabel>());
		AnimationClip l_clip = Clip("vote_kick_hud", 0f);
		p_hud.animation.AddClip(l_clip, l_clip.name);
		p_hud.animation.clip = l_clip;
	}

	/// <summary>The kill cam's card: a label in each of its label lists (the killer's name, level, class and weapon), its glow's material.</summary>
	private static void KillCard(KillCamView p_card)
	{
		Placeholder<Renderer>(p_card, "m_glowPlane").sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
		foreach (string l_list in new[] { "m_charNameLabels", "m_levelLabels", "m_classLabels", "m_weaponNameLabels" })
		{
			((List<UILabel>)GetField(p_card, l_list)).Add(Child(p_card.transform, l_list + "_0").gameObject.AddComponent<UILabel>());
		}
	}

	/// <summary>
	/// A team colour tween on the object's widget (a sprite when it has none), from Blue (played back, the MFA's) to Red
	/// (played forward, the SMOKE's), over a tenth of a second.
	/// </summary>
	private static TweenColor TeamTween(GameObject p_object)
	{
		if (p_object.GetComponent<UIWidget>() == null)
		{
			p_object.AddComponent<UISprite>();
		}
		TweenColor l_tween = p_object.AddComponent<TweenColor>();
		l_tween.from = Blue;
		l_tween.to = Red;
		l_tween.duration = 0.1f;
		l_tween.enabled = false;
		return l_tween;
	}

	/// <summary>Puts the parts (a field's placeholders) under their template's root, where the clones find them.</summary>
	private static void Under(GameObject p_template, params Component[] p_parts)
	{
		foreach (Component l_part in p_parts)
		{
			l_part.transform.parent = p_template.transform;
		}
	}

	#endregion
}
