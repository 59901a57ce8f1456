/*
 * Runs the in-game chat panel, switching between an all-chat input (m_generalInput) and a
 * team-chat input (m_secondaryInput) inherited from BaseChatView with two tab buttons. A
 * submission goes to the ChatController as a public or team message and then clears the input.
 * m_teamOnly decides which input gets focus. When the panel is enabled, any draft left in the HUD
 * chat is carried over through TransferChatText, and Show and Hide play the call-in and call-out
 * animations.
 */
using System;
using UnityEngine;

public class ChatView : BaseChatView
{
    #region SerializeField
    [SerializeField]
    private UIButtonPlayAnimation m_callInAnimation;

    [SerializeField]
    private UIButtonPlayAnimation m_callOutAnimation;

    [SerializeField]
    private UIPanel m_baseChatPanel;

    [SerializeField]
    private UIPanel m_allChatScreen;

    [SerializeField]
    private UIDraggablePanel m_allChatPanel;

    [SerializeField]
    private UIPanel m_teamChatScreen;

    [SerializeField]
    private UIDraggablePanel m_teamChatPanel;

    [SerializeField]
    private UIButtonMultiTarget m_chatAll;

    [SerializeField]
    private UIButtonMultiTarget m_chatTeam;
    #endregion

    #region Attributes
    /// <summary>
    /// True when the team input should take focus. Set by EnableInput and TransferChatText.
    /// </summary>
    private bool m_teamOnly;
    #endregion

    #region Properties
    protected ChatController m_controller { get { return base.m_controller as ChatController; } }    
    #endregion

    #region Private methods

    protected override void Start()
    {
        base.Start();

		string p_typeHere = NGUILocalization.Localize("typehere");
		m_generalInput.defaultText = p_typeHere;
		m_secondaryInput.defaultText = p_typeHere;

        // Subscribed here and removed in OnDestroy. A new delegate for the same method and target
        // compares equal, so the -= calls detach these handlers.
        m_chatAll.OnClickEvent += new UIButtonColorMultiTarget.EventHandler(HandleChatAllClick);
        m_chatTeam.OnClickEvent += new UIButtonColorMultiTarget.EventHandler(HandleChatTeamClick);

        ClearInput(true);

        // The all-chat screen is the one visible at start.
        m_allChatScreen.gameObject.SetActive(true);
        m_teamChatScreen.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_chatAll.OnClickEvent -= new UIButtonColorMultiTarget.EventHandler(HandleChatAllClick);
        m_chatTeam.OnClickEvent -= new UIButtonColorMultiTarget.EventHandler(HandleChatTeamClick);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        //Check if we left input text the last time time
        bool p_teamChat = QCApplication.Instance.UI.GameHudChat.TeamChat;
        string p_text = QCApplication.Instance.UI.GameHudChat.InputText;

        if (!string.IsNullOrEmpty(p_text))
        {
            TransferChatText(p_text, p_teamChat);
        }
    }

    protected override void HandleSubmit(string p_text)
    {
        m_controller.SendPublicMessage(p_text);

        ClearInput(true);
    }

    private void HandleChatAllClick(UIButtonColorMultiTarget e)
    {
        m_controller.ClickChatAll();
    }

    protected override void HandleSecondarySubmit(string p_text)
    {
        m_controller.SendTeamMessage(p_text);

        ClearInput(true);
    }

    private void HandleChatTeamClick(UIButtonColorMultiTarget e)
    {
        m_controller.ClickChatTeam();
    }

    public void ChangePanel(bool p_teamPanel)
    {
        if (p_teamPanel)
        {
            // Sends OnClick to the tab button, so the switch goes through the button's own click
            // handling rather than setting screens directly.
            m_chatTeam.SendMessage("OnClick");
        }
        else
        {
            m_chatAll.SendMessage("OnClick");
        }
    }

    public void EnableInput(bool p_teamOnly, GameChatOrigin p_color)
    {
        this.m_teamOnly = p_teamOnly;
        ClearInput(true);

        // Both inputs get the same text colour, taken from the chat origin.
        Color p_unityColor = GetUnityColor(p_color);

        m_generalInput.label.color = p_unityColor;
        m_secondaryInput.label.color = p_unityColor;

		EnableTextInput();
    }

    private void CallEnableTextInput()
    {
        EnableTextInput(string.Empty);
    }

    private void EnableTextInput(string p_text = "")
    {
        // Both inputs receive the same text, but only one is selected, chosen by m_teamOnly.
        m_generalInput.text = p_text;
        m_generalInput.selected = !m_teamOnly;

        m_secondaryInput.text = p_text;
        m_secondaryInput.selected = m_teamOnly;
    }

    public bool isTextBeingTyped()
    {
        return m_secondaryInput.selected || m_generalInput.selected;
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Returns early if already visible. It runs the base OnEnable logic directly, then plays the
    /// call-in animation if one is assigned.
    /// </summary>
    public override void Show(){
		if (this.IsVisible) {
			return;
		}

		base.OnEnable ();

		if (m_callInAnimation != null) {
			m_callInAnimation.SendMessage("OnClick");
		}
	}

    public override void Hide()
    {
		if (!this.IsVisible) {
			return;
		}

		// Runs the base OnDisable logic directly, then plays the call-out animation if one is
		// assigned.
		base.OnDisable();

		if (m_callOutAnimation != null) {
			m_callOutAnimation.SendMessage("OnClick");
		}
	}

    internal void TransferChatText(string p_text, bool p_teamOnly)
    {
        // make sure the message is not too long since the user can abridge it without
        // knowing
        if (p_text.Length > 80)
        {
            // Keeps only the first 80 characters, so a 100-character draft becomes its first 80.
            p_text = p_text.Substring(0, 80);
        }

        this.m_teamOnly = p_teamOnly;

        // Switches to the matching tab before filling the text, so the input that receives the
        // draft is the one being shown.
        ChangePanel(p_teamOnly);

        if (!p_teamOnly)
        {
            m_generalInput.text = p_text;
            m_generalInput.selected = true;
        }
        else
        {
            m_secondaryInput.text = p_text;
            m_secondaryInput.selected = true;
        }
    }

    #endregion
}
