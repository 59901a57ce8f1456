/*
 * Shared base for the chat screens: it trims and profanity-filters outgoing text, then sends it to
 * the XMPP in-game conference or to the game room, and turns incoming chat events into a display
 * call that subclasses implement. Initialize runs once from Start, creates the filter and calls
 * RegisterListeners, and OnDestroy calls UnregisterListeners, so subclasses override the two as a
 * pair. Incoming messages pass OnChatReceived, then LogAndDisplayChatMessage, then
 * DisplayChatMessage, while rejection and flooding notices go straight to DisplayChatMessage as
 * error lines. Show refreshes a visibility timer on every allowed call but only shows the view
 * when it is hidden.
 */
using com.branevia.platform;
using UnityEngine;

public class BaseChatController : BallisticScreenController
{
    /// <summary>
    /// Seconds written into m_timer each time Show gets past CanShowChat.
    /// </summary>
    private const float CHAT_VISIBLE_TIME = 10f;
    /// <summary>
    /// Only set by Show in this class; it is reset on each allowed Show, including when the view is
    /// already visible.
    /// </summary>
    protected float m_timer;
    protected ProfanityFilter m_profanityFilter;
    /// <summary>
    /// Guards Initialize so the filter is created and listeners are registered once, even if a
    /// subclass or Start calls it again.
    /// </summary>
    protected bool m_initialized;

    protected BallisticScreen m_view
    {
        get
        {
            return base.m_view;
        }
    }

    protected GameClient m_cachedClient
    {
        get
        {
            // Falls back to the cached local client when the live one compares equal to null, so
            // the team checks in OnChatReceived can still use a client.
            return (!(UserProfile.LocalGameClient == null)) ? UserProfile.LocalGameClient : UserProfile.CachedLocalGameClient;
        }
    }

    public bool HasFocus
    {
        get
        {
            return this.m_view != null && this.ViewHasFocus();
        }
    }

    /// <summary>
    /// Chooses the cast by the controller's concrete type; any other subclass reports no focus
    /// unless it overrides this.
    /// </summary>
    protected virtual bool ViewHasFocus()
    {
        if (this is HudChatController)
        {
            return ((HudChatView)this.m_view).HasFocus;
        }
        if (this is ChatController)
        {
            return ((ChatView)this.m_view).HasFocus;
        }
        return false;
    }

    protected override void Start()
    {
        base.Start();
        // Initialize comes after base.Start, so a subclass's Initialize override can use the view.
        this.Initialize();
    }

    protected virtual void Initialize()
    {
        if (this.m_initialized)
        {
            return;
        }
        this.m_initialized = true;
        // FilterMessage uses this filter, so HandleIngameMessage and HandlePartyMessage need
        // Initialize to have run first.
        this.m_profanityFilter = new ProfanityFilter();
        this.RegisterListeners();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        this.UnregisterListeners();
    }

    protected virtual void RegisterListeners()
    {
    }

    protected virtual void UnregisterListeners()
    {
    }

    protected virtual void OnChatMessageRejected()
    {
        if (this.m_view == null)
        {
            return;
        }
        // Shown with no sender, on channel none and in the error colour; the last flag marks it as
        // a team message.
        this.DisplayChatMessage(BaseChatController.ChatChannel.none, null, NGUILocalization.Localize("chat_rejected_warning"), GameChatOrigin.Error, false, true);
    }

    protected virtual void OnChatFloodingDetected(int obj)
    {
        if (this.m_view == null)
        {
            return;
        }
        this.DisplayChatMessage(BaseChatController.ChatChannel.none, null, NGUILocalization.Localize("chat_flood_warning"), GameChatOrigin.Error, false, true);
    }

    /// <summary>
    /// Empty here; ChatController overrides it to append the line to its view, and the rejection,
    /// flooding and received paths all end in this call.
    /// </summary>
    protected virtual void DisplayChatMessage(BaseChatController.ChatChannel p_channel, string p_sender, string p_message, GameChatOrigin p_color, bool p_teamOnlyMessage, bool p_teamMessage)
    {
    }

    protected virtual bool CanShowChat()
    {
        return true;
    }

    public override void Show()
    {
        if (!this.CanShowChat())
        {
            return;
        }
        // The timer is reset before the visibility check, so repeated Show calls on an open chat
        // still extend it.
        this.m_timer = CHAT_VISIBLE_TIME;
        if (this.m_view.IsVisible)
        {
            return;
        }
        base.Show();
    }

    protected virtual void ExitChatMode()
    {
    }

    public override void Hide()
    {
        // Hiding an already hidden view does nothing.
        if (!this.m_view.IsVisible)
        {
            return;
        }
        base.Hide();
    }

    protected void HandleIngameMessage(string p_message, bool p_teamOnly)
    {
        Debug.Log("HandleIngameMessage " + p_message + " teamOnly: " + p_teamOnly);
        // Filtering comes first, so a message of only spaces or line breaks becomes empty and is
        // dropped by the emptiness checks below.
        p_message = this.FilterMessage(p_message);
        // The XMPP route is taken only when the conference manager exists, is connected to in-game
        // chat and platform chat is enabled; otherwise the room controller sends the message.
        if (XmppConferenceManager.Instance != null && XmppConferenceManager.Instance.IsConnectedToInGameChat() && Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.Chat.ChatEnabled)
        {
            if (!string.IsNullOrEmpty(p_message))
            {
                XmppConferenceManager.Instance.SendInGameChatMessage(p_message, p_teamOnly);
            }
        }
        else if (!string.IsNullOrEmpty(p_message))
        {
            NetworkManager.networkManager.roomController.SendChatMessageToRoom(p_message, p_teamOnly);
        }

    }

    protected void HandlePartyMessage(string p_message)
    {
        p_message = this.FilterMessage(p_message);
        // Party chat has no fallback: when the XMPP condition fails, the message is not sent
        // anywhere.
        if (XmppConferenceManager.Instance != null && XmppConferenceManager.Instance.IsConnectedToInGameChat() && Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.Chat.ChatEnabled)
        {
            if (!string.IsNullOrEmpty(p_message))
            {
                XmppConferenceManager.Instance.SendPartyChatMessage(p_message);
            }
        }

    }

    protected string FilterMessage(string p_message)
    {
        // Only spaces, LF and CR are stripped, and only at the ends: "  hi there\n" becomes "hi
        // there", while tabs and inner spaces stay.
        p_message = p_message.Trim(new char[]
        {
            ' ',
            '\n',
            '\r'
        });
        p_message = this.m_profanityFilter.Filter(p_message);
        return p_message;
    }

    protected virtual void OnChatReceived(EsCustomMessage p_message)
    {
        if (this.m_view == null)
        {
            return;
        }
        // Defaults used for any type the switch leaves untouched, so a Private message is shown on
        // channel none with no sender.
        GameChatOrigin p_color = GameChatOrigin.None;
        string p_sender = null;
        BaseChatController.ChatChannel p_channel = BaseChatController.ChatChannel.none;
        bool p_teamOnlyMessage = false;
        bool p_teamMessage = false;
        switch (p_message.MessageType)
        {
            case EsCustomMessage.Type.Private:
                break;
            case EsCustomMessage.Type.Public:
                EsPublicMessage esPublicMessage = p_message as EsPublicMessage;
                p_sender = esPublicMessage.Sender.nickname;
                p_channel = BaseChatController.ChatChannel.all;
                // Any team other than MFA gets the Smokes colour.
                p_color = (esPublicMessage.Sender.team != Team.MFA) ? GameChatOrigin.Smokes : GameChatOrigin.MFA;
                // True when the sender is on the local client's team, using the cached client if
                // the live one is gone.
                p_teamMessage = (esPublicMessage.Sender.team == this.m_cachedClient.team);
                break;
            case EsCustomMessage.Type.Server:
                p_channel = BaseChatController.ChatChannel.server;
                p_color = GameChatOrigin.Server;
                // Server messages are always flagged as team messages.
                p_teamMessage = true;
                break;
            case EsCustomMessage.Type.TeamOnly:
                {
                    // Team-only messages take the same sender and colour rules as public ones but
                    // go to the team channel with the team-only flag set.
                    p_teamOnlyMessage = true;

                    EsPublicMessage esPublicMessage2 = p_message as EsPublicMessage;
                    if (GameController.gameController.gameMode.IsEnemy(GameController.gameController.gameMode.localClient, esPublicMessage2.Sender))
                    {
                    }
                    p_channel = BaseChatController.ChatChannel.team;
                    p_sender = esPublicMessage2.Sender.nickname;
                    p_color = (esPublicMessage2.Sender.team != Team.MFA) ? GameChatOrigin.Smokes : GameChatOrigin.MFA;
                    p_teamMessage = (esPublicMessage2.Sender.team == this.m_cachedClient.team);
                    break;
                }
        }
        // The text always comes from GetMessage on the original message, whatever its type.
        this.LogAndDisplayChatMessage(p_channel, p_sender, p_message.GetMessage(), p_color, p_teamOnlyMessage, p_teamMessage);
    }

    protected virtual void LogAndDisplayChatMessage(BaseChatController.ChatChannel p_channel, string p_sender, string p_message, GameChatOrigin p_color, bool p_teamOnlyMessage, bool p_teamMessage)
    {
        Debug.Log("LogAndDisplayChatMessage" + p_channel + "sender: " + p_sender + " msg:" + p_message + " " + p_color + " " + p_teamOnlyMessage + " " + p_teamMessage);
        this.DisplayChatMessage(p_channel, p_sender, p_message, p_color, p_teamOnlyMessage, p_teamMessage);
    }

    /// <summary>
    /// ChatController passes these names through ToString to the localizer, so they also act as
    /// localization keys.
    /// </summary>
    public enum ChatChannel
    {
        none,
        team,
        all,
        server,
    }
}
