// The host program's scenes: what the screens of finding a game hold beyond the views' placeholders (the tier picker,
// the party lobby with its party chat, the party invitation, the matchmaking modal, the high latency error, the custom
// game).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using AnimationOrTween;
using UnityEngine;

/// <summary>
/// The parts of the screens of finding a game that their scene holds beyond what Host.Place fills in: the tier picker's
/// bracket lists and buttons, the lobby's lists and pickers reporting to it with their row templates and its buttons,
/// the party chat shown within the lobby, the party invitation's buttons, the matchmaking modal's cancel button, the
/// high latency error's region picker (UIWork and UIWork_endgame);
/// the custom game's maps, mode buttons, queue slots and start button (UIWork).
/// </summary>
public static partial class Scenes
{
	#region Party and matchmaking screens
	/// <summary>
	/// Completes the party and matchmaking screens placed under the current UI root (the menu's, or the end of a
	/// match's): the tier picker, the lobby and its party chat, the party invitation's friend icon and its accept and
	/// decline buttons (under its buttons' part), the matchmaking modal's cancel button (it cancels and plays the
	/// modal's call-out), the high latency error's region picker.
	/// </summary>
	private static void PartyScreens()
	{
		TierPicker(Find<LevelSelectionModal>(BallisticModal.ModalPath.LevelSelection));
		Lobby(Find<InviteFriendsModal>(BallisticModal.ModalPath.InviteFriends));
		PartyInvitationModal l_invitation = Find<PartyInvitationModal>(BallisticModal.ModalPath.PartyInvitation);
		FriendIcons(l_invitation.transform);
		Transform l_answers = l_invitation.transform.Find("m_goInvite");
		Message(Child(l_answers, "accept").gameObject.AddComponent<UIButtonMultiTarget>(), l_invitation, "OnAccept");
		Message(Child(l_answers, "decline").gameObject.AddComponent<UIButtonMultiTarget>(), l_invitation, "OnDecline");
		MatchmakingModal l_waiting = Find<MatchmakingModal>(BallisticModal.ModalPath.MatchmakingView);
		UIButtonMultiTarget l_cancel = Placeholder<UIButtonMultiTarget>(l_waiting, "m_btnCancelMatchmaking");
		Message(l_cancel, l_waiting, "CancelMatchmaking");
		Play(l_cancel.gameObject, l_waiting.animation, Direction.Reverse, EnableCondition.DoNothing, DisableCondition.DisableAfterReverse);
		Picker(Placeholder<RegionSelectionPanel>(Find<ErrorHandlingModal>(BallisticModal.ModalPath.PingTooHigh), "m_regionSelectionPanel"));
	}

	/// <summary>
	/// A tier picker's two bracket lists, each with its hero row template (BracketRow) and its select button telling the
	/// picker; its cancel button telling it.
	/// </summary>
	private static void TierPicker(LevelSelectionModal p_modal)
	{
		Cancel(p_modal);
		List<BracketListComponent> l_lists = new List<BracketListComponent>();
		string[] l_clicks = { "OnFirstBracketClick", "OnSecondBracketClick" };
		for (int i = 0; i < l_clicks.Length; i++)
		{
			BracketListComponent l_list = Host.Place<BracketListComponent>(PathOf(p_modal.transform) + "/bracket_" + i);
			BracketRow(l_list);
			Message(Placeholder<UIButtonMultiTarget>(l_list, "m_selectButton"), p_modal, l_clicks[i]);
			l_lists.Add(l_list);
		}
		SetField(p_modal, "m_levelList", l_lists);
	}

	/// <summary>A tier picker's (the menu's or the season event's) cancel button, telling it.</summary>
	private static void Cancel(LevelSelectionModal p_modal)
	{
		Message(Child(p_modal.transform, "cancel").gameObject.AddComponent<UIButtonMultiTarget>(), p_modal, "OnCancelClick");
	}

	/// <summary>
	/// The lobby: its friend list and its host and guest party lists and map and mode pickers report to it; the host's and
	/// the guest's widgets lie in their layout's part (the one shown); the lists' row templates show the friend's
	/// picture, a friend row's invite button lies in its invite part and tells the row; the party lists' member rows
	/// change with the member's state, the host's with a kick button for the other members; the host's picker has its
	/// map and mode arrows, the host's part the start button, the guest's a leave button, the lobby a back button, each
	/// telling its owner; the lobby's event objects (shown while an event runs whose items the player lacks): its get
	/// more tickets button, saved hidden, telling it; the party chat within it is saved shown, its text fields with
	/// their labels.
	/// </summary>
	private static void Lobby(InviteFriendsModal p_lobby)
	{
		FriendListComponent l_friends = Placeholder<FriendListComponent>(p_lobby, "m_friendListComponent");
		Reference(l_friends, "m_view", p_lobby);
		FriendListComponentItem l_friend = (FriendListComponentItem)GetField(l_friends, "m_reference");
		Transform l_invite = l_friend.transform.Find("m_btnInvite");
		l_invite.parent = l_friend.transform.Find("m_goInviteButton");
		Message(l_invite, l_friend, "OnInvite");
		foreach (string l_layout in new[] { "m_host", "m_guest" })
		{
			InviteFriendsModal.Component l_widgets = (InviteFriendsModal.Component)GetField(p_lobby, l_layout);
			foreach (string l_part in new[] { "m_heroList", "m_lblLevels", "m_eventButton" })
			{
				((Component)GetField(l_widgets, l_part)).transform.parent = l_widgets.Go.transform;
			}
			foreach (Component l_part in new Component[] { l_widgets.MapMode, l_widgets.PartyList, l_widgets.GoSoldiers.transform })
			{
				l_part.transform.parent = l_widgets.Go.transform;
			}
			Reference(l_widgets.MapMode, "m_view", p_lobby);
			Reference(l_widgets.PartyList, "m_view", p_lobby);
			MemberRow((PartyListComponentItem)GetField(l_widgets.PartyList, "m_reference"), l_layout == "m_host");
		}
		InviteFriendsModal.Component l_host = (InviteFriendsModal.Component)GetField(p_lobby, "m_host");
		foreach (string l_arrow in new[] { "OnMapLeft", "OnMapRight", "OnModeLeft", "OnModeRight" })
		{
			Message(Child(l_host.MapMode.transform, l_arrow).gameObject.AddComponent<UIButtonMultiTarget>(), l_host.MapMode, l_arrow);
		}
		UIButtonMultiTarget l_start = Placeholder<UIButtonMultiTarget>(p_lobby, "m_btnStartMatch");
		l_start.transform.parent = l_host.Go.transform;
		Message(l_start, p_lobby, "OnStartMatch");
		InviteFriendsModal.Component l_guest = (InviteFriendsModal.Component)GetField(p_lobby, "m_guest");
		Message(Child(l_guest.Go.transform, "leave").gameObject.AddComponent<UIButtonMultiTarget>(), p_lobby, "OnLeaveParty");
		Message(Child(p_lobby.transform, "back").gameObject.AddComponent<UIButtonMultiTarget>(), p_lobby, "OnBack");
		GameObject l_tickets = NewButton(p_lobby.transform, "get_tickets");
		Message(l_tickets.transform, p_lobby, "OnGetMoreTicketsClick");
		l_tickets.SetActive(false);
		((List<GameObject>)GetField(p_lobby, "m_goEvents")).Add(l_tickets);
		FriendIcons(p_lobby.transform);
		Transform l_chat = Find<Transform>(BallisticUI.ViewPath.PartyChatView);
		l_chat.gameObject.SetActive(true);
		Labels(l_chat);
	}

	/// <summary>The states of a party member's row (PartyListComponentItem.State), in their order.</summary>
	private static readonly string[] MemberStates = { "Host", "Myself", "Pending", "NotReady", "Ready" };

	/// <summary>
	/// A party list's member row template: a state changer for each state (the ready marker on for Ready, off for the
	/// others; in the host's list (p_kick) the kick button, which tells the row, on for a member who joined, off for
	/// the host, the player and an invited one; saved hidden in the guest's), and its ready button a toggle of its own
	/// whose click the row hears.
	/// </summary>
	private static void MemberRow(PartyListComponentItem p_row, bool p_kick)
	{
		FieldInfo l_changersField = Field(p_row, "m_stateChangers");
		Type l_changerType = l_changersField.FieldType.GetGenericArguments()[0];
		Type l_stateType = l_changerType.GetField("Key").FieldType;
		GameObject l_ready = p_row.transform.Find("m_goReady").gameObject;
		GameObject l_kick = p_row.transform.Find("m_goRemoveFriend").gameObject;
		Message(l_kick.AddComponent<UIButtonMultiTarget>(), p_row, "OnKickFriend");
		l_kick.SetActive(false);
		IList l_changers = (IList)Activator.CreateInstance(l_changersField.FieldType);
		foreach (string l_state in MemberStates)
		{
			object l_changer = Activator.CreateInstance(l_changerType, true);
			List<GameObject> l_on = new List<GameObject>();
			List<GameObject> l_off = new List<GameObject>();
			(l_state == "Ready" ? l_on : l_off).Add(l_ready);
			if (p_kick)
			{
				(l_state == "Ready" || l_state == "NotReady" ? l_on : l_off).Add(l_kick);
			}
			l_changerType.GetField("TurnOn").SetValue(l_changer, l_on);
			l_changerType.GetField("TurnOff").SetValue(l_changer, l_off);
			l_changerType.GetField("Key").SetValue(l_changer, Enum.Parse(l_stateType, l_state));
			l_changers.Add(l_changer);
		}
		l_changersField.SetValue(p_row, l_changers);

		UIButtonMultiTarget l_button = p_row.transform.Find("m_btnReady").GetComponent<UIButtonMultiTarget>();
		l_button.isToggle = true;
		Message(l_button, p_row, "OnReadyToggleClick");
	}
	#endregion

	#region Custom game
	/// <summary>The maps the custom game screen offers (the last, ANY, always shows) and its mode buttons.</summary>
	public static readonly GameMap[] CustomMaps = { GameMap.CORPORATE_PARK, GameMap.SUNNSQUARE_MALL, GameMap.MUSEUM, GameMap.WONDERDOME, GameMap.ANY };
	public static readonly GameModeType[] CustomModes = { GameModeType.TeamDeathMatch, GameModeType.Conquest, GameModeType.KingOfTheHill, GameModeType.Arena, GameModeType.FreeForAll };

	/// <summary>Queue slots of the custom game's queue.</summary>
	private const int QUEUE_SLOTS = 5;

	/// <summary>
	/// The custom game screen: a map option with its toggle button for each of CustomMaps, a mode button for each of
	/// CustomModes, the map preview's material; its queue's slots, each with its close button (ClickQueueItemClose of its
	/// index); the menu's start button starting the queue. The queue and the menu come in with the maps (the home
	/// screen's custom game button).
	/// </summary>
	private static void CustomGame()
	{
		CustomMapView l_view = Find<CustomMapView>(BallisticUI.ViewPath.CustomMapView);
		List<CustomMapView.MapOption> l_maps = new List<CustomMapView.MapOption>();
		foreach (GameMap l_map in CustomMaps)
		{
			UIButtonMultiTarget l_check = Host.Place<UIButtonMultiTarget>(PathOf(l_view.transform) + "/maps/" + l_map);
			l_check.isToggle = true;
			l_maps.Add(new CustomMapView.MapOption { Map = l_map, CheckButton = l_check });
		}
		SetField(l_view, "MapList", l_maps);
		List<CustomMapView.ButtonGameMode> l_modes = new List<CustomMapView.ButtonGameMode>();
		foreach (GameModeType l_mode in CustomModes)
		{
			l_modes.Add(new CustomMapView.ButtonGameMode { GameMode = l_mode, Button = Host.Place<UIButtonMultiTarget>(PathOf(l_view.transform) + "/modes/" + l_mode) });
		}
		SetField(l_view, "GameModeButtons", l_modes);
		l_view.MapMaterial.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));

		CustomMapQueueView l_queue = Find<CustomMapQueueView>(BallisticUI.ViewPath.CustomMapQueueView);
		List<CustomMapQueueView.MapQueueItem> l_slots = new List<CustomMapQueueView.MapQueueItem>();
		for (int i = 0; i < QUEUE_SLOTS; i++)
		{
			Transform l_slot = Child(l_queue.transform, "slot_" + i);
			ClickQueueItemClose l_close = Child(l_slot, "close").gameObject.AddComponent<ClickQueueItemClose>();
			l_close.View = l_queue;
			l_close.index = i;
			l_slots.Add(new CustomMapQueueView.MapQueueItem
			{
				item = l_slot.gameObject,
				MapSelectedLabel = Child(l_slot, "label").gameObject.AddComponent<UILabel>(),
				closeButton = l_close.gameObject.AddComponent<UIButtonMultiTarget>()
			});
		}
		SetField(l_queue, "MapsQueue", l_slots);
		CustomGameMenuView l_menu = Find<CustomGameMenuView>(BallisticUI.ViewPath.CustomGameMenu);
		Message(l_menu.StartMatchButton, l_menu, "StartCustomMatch");
	}
	#endregion
}
