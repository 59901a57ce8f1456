/*
 * Connects the party popup's chat view to the party service. Incoming chat events are appended as
 * party messages. SendPartyMessage sends only non-blank text while a party exists and the party
 * chat is connected, and otherwise appends a localized error line.
 */
using System;
using Branevia.Ballistic.Party;
using UnityEngine;

public class PartyChatController : BaseChatController
{
    public PartyChatController() : base()
    {

    }

    protected override string Path
    {
        get
        {
            return "_poupup_invite_friends/_chat_view";
        }
    }

    protected PartyChatView m_view
    {
        get
        {
            return base.m_view as PartyChatView;
        }
    }

    protected override void RegisterListeners()
    {
        Singleton<PartyServices>.Instance.OnChatEvent += OnMessageReceived;
    }

    protected override void UnregisterListeners()
    {
        Singleton<PartyServices>.Instance.OnChatEvent -= OnMessageReceived;
    }

    void OnMessageReceived(PartyChatEvent p_evt)
    {
        m_view.AddChatContent(null, p_evt.PlayerName, p_evt.Message, GameChatOrigin.None, false, true);
    }

    public void SendPartyMessage(string p_msg)
    {
        // Null, empty or whitespace-only text is dropped silently; text that passes is sent
        // untrimmed.
        if (p_msg == null || string.IsNullOrEmpty(p_msg.Trim()))
        {
            return;
        }
        if (Singleton<PartyServices>.Instance.HasParty)
        {
            if (XmppConferenceManager.Instance.IsConnectedToPartyGameChat())
            {
                Singleton<PartyServices>.Instance.SendChat(p_msg);
            }
            else
            {
                // Errors only appear locally, with "!" in the first slot and the Error origin.
                m_view.AddChatContent("!", string.Empty, NGUILocalization.Localize("party_chat_not_connected_to_chat"), GameChatOrigin.Error, false, true);
            }
        }
        else
        {
            m_view.AddChatContent("!", string.Empty, NGUILocalization.Localize("party_chat_no_party"), GameChatOrigin.Error, false, true);
        }
    }
}
