/*
 * Drives the in-match and end-of-game chat panel on top of a shared chat base class. Listeners on
 * the conference chat service and on the server and game controllers feed incoming messages to the
 * view and show it. Update watches the chat hotkeys to enter chat mode. It closes input when the
 * panel may not be shown or the shoot key is pressed, and it counts down both the hide timer and
 * the flood timer. Sending goes through HandleTextInput, which passes the text to the base class
 * and then leaves chat mode, restarting the flood delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.branevia.platform;
using Branevia.Integration.Rumble;
using UnityEngine;

public class HudChatController : BaseChatController
{

    /// <summary>
    /// Seconds left before another end-game message is accepted. ExitChatMode resets it to the
    /// view's FloodTimeDelay, and Update only counts it down while chat can be shown.
    /// </summary>
    float m_floodTimer;

    /// <summary>
    /// While true, Update skips the hotkeys and the hide countdown, and only the shoot key or
    /// losing permission to show chat closes input.
    /// </summary>
    bool m_sendingMessage;
    /// <summary>
    /// Set only by ForceHide and never cleared in this class. Once set, Update keeps the view's
    /// GameObject inactive and CanShowChat returns false.
    /// </summary>
    bool m_blockChat;

    public HudChatController() : base()
    {

    }

    /// <summary>
    /// The end-game scene uses a separate view object; every other scene uses the HUD chat object.
    /// </summary>
    protected override string Path
    {
        get
        {

            if (Application.loadedLevelName.Equals("3_end_game"))
            {
                return "endgame_chat";
            }
            else
            {
                return "_hud_chat";
            }
        }
    }

    protected HudChatView m_view
    {
        get
        {
            return base.m_view as HudChatView;
        }
    }

    public bool TeamChat
    {
        get { return m_view.TeamChat; }
    }

    public string InputText
    {
        get { return m_view.InputText; }
    }

    public bool IsEndGame
    {
        get;
        private set;
    }


    /// <summary>
    /// A missing or empty "IngameChat" preference is written back as "1", so chat defaults to on.
    /// Any stored value other than "1" turns chat off.
    /// </summary>
    bool m_chatEnabled
    {
        get
        {

            string enabled = Singleton<PersistentPlayerPrefs>.Instance.GetString("IngameChat");
            if (string.IsNullOrEmpty(enabled))
            {
                Singleton<PersistentPlayerPrefs>.Instance.SetString("IngameChat", "1");
                enabled = "1";
            }

            return enabled == "1";
        }
    }

    void SetupIfEndgame()
    {

        if (Application.loadedLevelName.Equals("3_end_game"))
        {
            IsEndGame = true;
            QCApplication.Instance.UI.EndScores.TriggerEndgameScene();
            m_view.gameObject.SetActive(true);
            m_view.EnableTextInput();
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        SetupIfEndgame();

        // m_timer is the inherited hide countdown. Zero means Update hides the panel on the next
        // frame that chat can show, unless chat mode is entered first.
        m_timer = 0;
        m_sendingMessage = false;
    }

    protected override void RegisterListeners()
    {
        // In offline mode no handlers are attached, so no messages, spawns or connection changes
        // reach the view.
        if (!LocalCharacter.OFFLINE_MODE)
        {
            // The conference manager may be absent; the server and game controller events are
            // still subscribed.
            if (XmppConferenceManager.Instance != null)
            {
                XmppConferenceManager.Instance.onChatMessage += OnChatReceived;
                XmppConferenceManager.Instance.onJabberReconnection += OnReconnect;
                XmppConferenceManager.Instance.onJabberDisconnection += OnDisconnect;
            }
            NetworkManager.networkManager.serverController.onChatMessage += OnChatReceived;
            NetworkManager.networkManager.serverController.onChatFlooding += OnChatFloodingDetected;
            NetworkManager.networkManager.serverController.onChatMessageRejected += OnChatMessageRejected;
            NetworkManager.networkManager.gameController.onSpawn += OnSpawn;
        }
    }

    protected override void UnregisterListeners()
    {
        if (!LocalCharacter.OFFLINE_MODE)
        {
            if (XmppConferenceManager.Instance != null)
            {
                XmppConferenceManager.Instance.onChatMessage -= OnChatReceived;
                XmppConferenceManager.Instance.onJabberReconnection -= OnReconnect;
                XmppConferenceManager.Instance.onJabberDisconnection -= OnDisconnect;
            }
            NetworkManager.networkManager.serverController.onChatMessage -= OnChatReceived;
            NetworkManager.networkManager.serverController.onChatFlooding -= OnChatFloodingDetected;
            NetworkManager.networkManager.serverController.onChatMessageRejected -= OnChatMessageRejected;
            NetworkManager.networkManager.gameController.onSpawn -= OnSpawn;
        }
    }


    /// <summary>
    /// Only the local player's spawn matters, and the team update is deferred to a coroutine.
    /// </summary>
    void OnSpawn(SpawnEvent p_userSpawnEvent)
    {
        if (m_view == null)
            return;

        if (p_userSpawnEvent.Sender.isMe)
        {
            StartCoroutine(DelayedHudInitializationRoutine());
        }
    }

    /// <summary>
    /// Waits at least until end of frame, then polls once per frame until a living local character
    /// exists. This lets UpdateTeam read the team of the spawned character.
    /// </summary>
    IEnumerator DelayedHudInitializationRoutine()
    {
        yield return new WaitForEndOfFrame();
        while (LocalCharacter.Instance == null || LocalCharacter.Instance.isDead)
            yield return null;
        UpdateTeam();
    }

    void UpdateTeam()
    {
        if (LocalCharacter.Instance)
        {
            UpdateTeam(LocalCharacter.Instance.team);
        }
    }

    void UpdateTeam(Team p_team)
    {
        m_view.SetTeam(p_team);
    }

    public void SendMessage(string text, bool p_teamMessage)
    {
        HandleTextInput(text, p_teamMessage);
    }

    void OnReconnect()
    {
        m_view.Disconnected(false);
    }

    void OnDisconnect()
    {
        m_view.Disconnected(true);
    }

    protected override void DisplayChatMessage(ChatChannel p_channel, string p_sender, string p_message, GameChatOrigin p_color, bool p_teamOnlyMessage, bool p_teamMessage)
    {
        base.DisplayChatMessage(p_channel, p_sender, p_message, p_color, p_teamOnlyMessage, p_teamMessage);
        m_view.AddChatContent(p_channel, p_sender, p_message, p_color, p_teamOnlyMessage, p_teamMessage);
        // Every displayed message also shows the panel.
        Show();
    }

    void HandleTextInput(string p_message, bool p_teamOnly)
    {
        // Only in the end-game scene is a non-empty message refused while the flood timer runs.
        // For example, with a 2 s delay, a second message after 1.5 s is refused and the timer
        // goes back to 2.
        if (m_floodTimer > 0 && IsEndGame && p_message.Length > 0)
        {
            OnChatFloodingDetected(0);
            ExitChatMode();
            return;
        }

        HandleIngameMessage(p_message, p_teamOnly);

        ExitChatMode();
    }

    /// <summary>
    /// This runs after every send attempt and every cancel, so the flood delay counts from the last
    /// input closed, not from the last accepted message.
    /// </summary>
    protected override void ExitChatMode()
    {
        m_view.ClearInput(true);
        m_sendingMessage = false;
        Show();
        m_floodTimer = m_view.FloodTimeDelay;
    }


    void EnterChatMode(bool p_teamOnly, GameChatOrigin p_color)
    {
        bool showDisconnected = false;

        // The view is marked disconnected only when platform chat is enabled and the conference
        // manager is missing or not in the in-game room. In that case m_sendingMessage stays
        // false, so the hide countdown keeps running even though input is enabled.
        if (Singleton<PlatformCanvas>.Instance.RAPI.Chat.ChatEnabled)
        {
            if (XmppConferenceManager.Instance != null)
            {
                if (!XmppConferenceManager.Instance.IsConnectedToInGameChat())
                {
                    showDisconnected = true;
                }
            }
            else
            {
                showDisconnected = true;
            }
        }

        if (showDisconnected)
        {
            m_view.Disconnected(true);
        }
        else
        {
            m_sendingMessage = true;
        }
        m_view.EnableInput(p_teamOnly, p_color);

        Show();
    }


    /// <summary>
    /// Hidden while the in-game chat, settings, key bindings or spawn screen is visible, when the
    /// preference is off, or after ForceHide.
    /// </summary>
    protected override bool CanShowChat()
    {
        return !(QCApplication.Instance.UI.InGameChat != null && QCApplication.Instance.UI.InGameChat.IsVisible) &&
           !(QCApplication.Instance.UI.Settings != null && QCApplication.Instance.UI.Settings.IsVisible) &&
           !(QCApplication.Instance.UI.KeyBindings != null && QCApplication.Instance.UI.KeyBindings.IsVisible) &&
           !(QCApplication.Instance.UI.Spawn != null && QCApplication.Instance.UI.Spawn.IsVisible) &&
           m_chatEnabled &&
           !m_blockChat;
    }

    public void ForceHide()
    {

        m_blockChat = true;
        m_view.Hide();
    }

    void Update()
    {
        if (m_view == null)
            return;

        if (m_blockChat)
        {
            if (m_view.gameObject.activeSelf)
                m_view.gameObject.SetActive(false);
            return;
        }
        // Typing into a visible view counts as sending mode even when it was not opened by hotkey.
        if (m_view.IsVisible)
        {
            if (m_view.isTextBeingTyped())
                m_sendingMessage = true;
        }

        if (!CanShowChat())
        {
            if (m_sendingMessage)
            {
                ExitChatMode();
            }
            Hide();
            return;
        }
        // Because this follows the early return, the flood timer is frozen whenever chat cannot be
        // shown.
        if (m_floodTimer > 0)
        {
            m_floodTimer -= Time.deltaTime;
        }
        if (m_sendingMessage)
        {
            if (OptionControls.GetKeyDown(KeyType.Shoot, false))
            {
                ExitChatMode();
            }
            return;
        }

        if (CanShowChat())
        {
            // If both chat keys are pressed, team-only wins. The MFA team gets the MFA origin; any
            // other team gets Smokes.
            bool teamOnly = OptionControls.GetKeyDown(KeyType.ChatTeam);

            if (OptionControls.GetKeyDown(KeyType.ChatAll) || teamOnly)
            {
                EnterChatMode(teamOnly, UserProfile.LocalGameClient.team == Team.MFA ? GameChatOrigin.MFA : GameChatOrigin.Smokes);
                return;
            }
            m_timer -= Time.deltaTime;

            // Once the countdown passes zero, Hide is called every frame until chat mode is
            // entered.
            if (m_timer > 0)
                return;
            Hide();
        }
    }

    internal void TransferChatText(string p_text, bool p_teamOnly)
    {
        // Empty text is dropped, and nothing happens if the in-game chat screen does not exist.
        if (!string.IsNullOrEmpty(p_text) && QCApplication.Instance.UI.InGameChat != null)
        {
            QCApplication.Instance.UI.InGameChat.TransferChatText(p_text, p_teamOnly);
        }
    }
}
