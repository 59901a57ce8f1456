/*
 * In-game chat panel. On top of the base, it subscribes to chat events from the server controller
 * and, when present, the XMPP manager, sends typed text as public or team messages, and clears the
 * input after each send. Each Update decides visibility: chat may show only while the briefing,
 * spawn, end-game rewards, statistics or end scores screen is open and the end-game card rewards
 * screen is not. While the player is typing, Update neither reacts to chat keys nor calls Show; if
 * chat loses permission mid-typing, the input is cleared and the panel hidden.
 */
using com.branevia.platform;
using UnityEngine;

public class ChatController : BaseChatController
{
    /// <summary>
    /// True while the visible view reports text being typed; it blocks the key handling and
    /// auto-show in Update.
    /// </summary>
    private bool m_sendingMessage;

    protected override string Path
    {
        get
        {
            return "chat_ingame";
        }
    }

    protected ChatView m_view
    {
        get
        {
            return base.m_view as ChatView;
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Runs after base Initialize, so listeners are already registered when the view is
        // prepared.
        this.m_view.InitializeVariables();
    }

    protected override void RegisterListeners()
    {
        base.RegisterListeners();
        // Offline, no listeners are added; UnregisterListeners checks the same flag so it removes
        // only what was added.
        if (!LocalCharacter.OFFLINE_MODE)
        {
            if (XmppConferenceManager.Instance != null)
            { 
                // XMPP chat is wired only if the manager exists at registration time.
                XmppConferenceManager.Instance.onChatMessage += OnChatReceived;
            }
            NetworkManager.networkManager.serverController.onChatMessage += OnChatReceived;
            NetworkManager.networkManager.serverController.onChatFlooding += OnChatFloodingDetected;
            NetworkManager.networkManager.serverController.onChatMessageRejected += OnChatMessageRejected;
        }
    }

    protected override void UnregisterListeners()
    {
        if (!LocalCharacter.OFFLINE_MODE)
        {
            if (XmppConferenceManager.Instance != null)
            {
                XmppConferenceManager.Instance.onChatMessage -= OnChatReceived;
            }
            NetworkManager.networkManager.serverController.onChatMessage -= OnChatReceived;
            NetworkManager.networkManager.serverController.onChatFlooding -= OnChatFloodingDetected;
            NetworkManager.networkManager.serverController.onChatMessageRejected -= OnChatMessageRejected;
        }
    }

    public void SendPublicMessage(string text)
    {
        this.HandleTextInput(text, false);
    }

    public void ClickChatAll()
    {
        // The input is coloured by the local player's own team.
        this.EnterChatMode(false, (UserProfile.LocalGameClient.team != Team.MFA) ? GameChatOrigin.Smokes : GameChatOrigin.MFA);
    }

    public void SendTeamMessage(string text)
    {
        this.HandleTextInput(text, true);
    }

    public void ClickChatTeam()
    {
        this.EnterChatMode(true, (UserProfile.LocalGameClient.team != Team.MFA) ? GameChatOrigin.Smokes : GameChatOrigin.MFA);
    }

    protected override void DisplayChatMessage(BaseChatController.ChatChannel p_channel, string p_sender, string p_message, GameChatOrigin p_color, bool p_teamOnlyMessage, bool p_teamMessage)
    {
        base.DisplayChatMessage(p_channel, p_sender, p_message, p_color, p_teamOnlyMessage, p_teamMessage);
        // The channel name is localized as a key before being shown.
        this.m_view.AddChatContent(NGUILocalization.Localize(p_channel.ToString()), p_sender, p_message, p_color, p_teamOnlyMessage, p_teamMessage);
    }

    private void HandleTextInput(string p_message, bool p_teamOnly)
    {
        base.HandleIngameMessage(p_message, p_teamOnly);
        // The input is cleared after every send, including when filtering left nothing to send.
        this.ExitChatMode();
    }

    protected override void ExitChatMode()
    {
        this.m_view.ClearInput(true);
    }

    private void EnterChatMode(bool p_teamOnly, GameChatOrigin p_color)
    {
        this.m_view.EnableInput(p_teamOnly, p_color);
    }

    protected override bool CanShowChat()
    {
        return ((null != QCApplication.Instance.UI.Briefing && QCApplication.Instance.UI.Briefing.IsVisible) || ((null != QCApplication.Instance.UI.Spawn && (QCApplication.Instance.UI.Spawn.IsVisible || QCApplication.Instance.UI.Spawn.IsSimplifiedVisible)) || ((null != QCApplication.Instance.UI.EndGameRewards && QCApplication.Instance.UI.EndGameRewards.IsVisible) || ((null != QCApplication.Instance.UI.Statistics && QCApplication.Instance.UI.Statistics.IsVisible) || (null != QCApplication.Instance.UI.EndScores && QCApplication.Instance.UI.EndScores.IsMainVisible))))) && !MustHideChat();
    }

    private bool MustHideChat()
    {
        return null != QCApplication.Instance.UI.EndGameCardRewards && QCApplication.Instance.UI.EndGameCardRewards.IsVisible;
    }

    private void Update()
    {
        if (this.m_view == null)
        {
            return;
        }

        // The typing state only updates while the panel is visible; when it is hidden, the last
        // value stays.
        if (m_view.IsVisible)
        {
            if (m_view.isTextBeingTyped())
            {
                m_sendingMessage = true;
            }
            else
            {
                m_sendingMessage = false;
            }
        }

        // Losing permission to show ends any typing: the input is cleared and the flag dropped
        // before hiding.
        if (!this.CanShowChat())
        {
            if (this.m_sendingMessage)
            {
                this.ExitChatMode();
                this.m_sendingMessage = false;
            }
            this.Hide();
            return;
        }

        if (this.m_sendingMessage)
        {
            return;
        }
        if (this.CanShowChat())
        {
            // Pressing the team key opens the team panel; the all key alone opens the public one,
            // and if both are pressed, team wins.
            bool flag = OptionControls.GetKeyDown(KeyType.ChatTeam);
            if (OptionControls.GetKeyDown(KeyType.ChatAll) || flag)
            {
                m_view.ChangePanel(flag);
                return;
            }

            // Called every frame chat is allowed, so the base timer is reset each frame.
            this.Show();
        }
    }

    internal void TransferChatText(string p_text, bool p_teamOnly)
    {
        m_view.TransferChatText(p_text, p_teamOnly);
    }
}
