using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The parts of the social screens (friends, chat, add friend, party lobby, party chat) that their scene holds beyond
/// what Host.Place fills in: the friend row template's collider (an offline row turns it off); the chat's text field's
/// collider and its unread counter saved hidden; the add friend modal's panels other than the search saved hidden; the
/// party lists' member row templates with their state changers (one for each row state, in the order of the states:
/// the ready marker shows on a ready member's row only) and their ready button, a toggle that tells the row; the party
/// chat saved shown within the lobby; the text fields' labels. MenuScreens.Complete calls Complete once the menu's
/// views are placed. (The lobby's lists and pickers report to the lobby through MatchmakingScene.Lobby.)
/// </summary>
internal static class SocialScreens
{
	/// <summary>The states of a party member's row (PartyListComponentItem.State), in their order.</summary>
	private static readonly string[] MemberStates = { "Host", "Myself", "Pending", "NotReady", "Ready" };

	/// <summary>Completes the social screens placed under the UI root.</summary>
	public static void Complete(Transform p_root)
	{
		p_root.Find(BallisticUI.ViewPath.FriendsView + "/m_friendReference").gameObject.AddComponent<BoxCollider>();
		p_root.Find(BallisticUI.ViewPath.ChatView + "/m_generalInput").gameObject.AddComponent<BoxCollider>();
		p_root.Find(BallisticUI.ViewPath.ChatView + "/m_counter").gameObject.SetActive(false);
		Transform l_addFriend = p_root.Find(BallisticModal.ModalPath.AddFriend);
		l_addFriend.Find("m_goPlayerInvited").gameObject.SetActive(false);
		l_addFriend.Find("m_goExcludeFriend").gameObject.SetActive(false);
		InviteFriendsModal l_lobby = p_root.Find(BallisticModal.ModalPath.InviteFriends).GetComponent<InviteFriendsModal>();
		foreach (string l_layout in new[] { "m_host", "m_guest" })
		{
			PartyListComponent l_list = ((InviteFriendsModal.Component)Field(l_lobby, l_layout).GetValue(l_lobby)).PartyList;
			MemberRow((PartyListComponentItem)Field(l_list, "m_reference").GetValue(l_list));
		}
		p_root.Find(BallisticUI.ViewPath.PartyChatView).gameObject.SetActive(true);
		foreach (string l_view in new[] { BallisticUI.ViewPath.ChatView, BallisticModal.ModalPath.AddFriend, BallisticUI.ViewPath.PartyChatView })
		{
			Labels(p_root.Find(l_view));
		}
	}

	/// <summary>
	/// A party list's member row template: a state changer for each state (the ready marker on for Ready, off for the
	/// others), and its ready button a toggle of its own whose click the row hears.
	/// </summary>
	private static void MemberRow(PartyListComponentItem p_row)
	{
		FieldInfo l_changersField = Field(p_row, "m_stateChangers");
		Type l_changerType = l_changersField.FieldType.GetGenericArguments()[0];
		Type l_stateType = l_changerType.GetField("Key").FieldType;
		GameObject l_ready = p_row.transform.Find("m_goReady").gameObject;
		IList l_changers = (IList)Activator.CreateInstance(l_changersField.FieldType);
		foreach (string l_state in MemberStates)
		{
			object l_changer = Activator.CreateInstance(l_changerType, true);
			List<GameObject> l_marker = new List<GameObject> { l_ready };
			l_changerType.GetField("TurnOn").SetValue(l_changer, l_state == "Ready" ? l_marker : new List<GameObject>());
			l_changerType.GetField("TurnOff").SetValue(l_changer, l_state == "Ready" ? new List<GameObject>() : l_marker);
			l_changerType.GetField("Key").SetValue(l_changer, Enum.Parse(l_stateType, l_state));
			l_changers.Add(l_changer);
		}
		l_changersField.SetValue(p_row, l_changers);

		UIButtonMultiTarget l_button = p_row.transform.Find("m_btnReady").GetComponent<UIButtonMultiTarget>();
		l_button.isToggle = true;
		UIButtonMessage l_message = l_button.gameObject.AddComponent<UIButtonMessage>();
		l_message.target = p_row.gameObject;
		l_message.functionName = "OnReadyToggleClick";
	}

	/// <summary>Each text field of the view shows through a label of its own.</summary>
	private static void Labels(Transform p_view)
	{
		foreach (UIInput l_input in p_view.GetComponentsInChildren<UIInput>(true))
		{
			GameObject l_label = new GameObject("Label");
			l_label.transform.parent = l_input.transform;
			l_input.label = l_label.AddComponent<UILabel>();
		}
	}

	private static FieldInfo Field(object p_owner, string p_field)
	{
		return p_owner.GetType().GetField(p_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}
}
