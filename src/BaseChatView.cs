/*
 * Formats chat lines as color-tagged label markup and keeps two running histories, one shown in a
 * general label and one in a secondary label for team messages. Start wires the submit callbacks
 * of both inputs to overridable handlers, which do nothing here, and then builds the color tables
 * and message buffers. AddChatContent formats a message through ConstructMessage and appends it to
 * one or both histories, each label being refreshed from its whole buffer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class BaseChatView : BallisticScreen {

	[SerializeField]
	protected UIInput m_generalInput;
	[SerializeField]
	protected UILabel m_generalText;

	[SerializeField]
	protected UIInput m_secondaryInput;
	[SerializeField]
	protected UILabel m_secondaryText;

	protected Dictionary<GameChatOrigin, String> m_nguiColors;
	protected Dictionary<GameChatOrigin, Color> m_unityColors;

    protected StringBuilder m_chatMessages;

    protected StringBuilder m_teamChatMessages;

	#region PROPERTIES

	public bool HasFocus {
		get {
			return (m_generalInput != null && m_generalInput.selected) || 
				   (m_secondaryInput != null && m_secondaryInput.selected);
		}
	}

	#endregion

	#region INIT

	protected virtual void RegisterListeners() {
		if(m_generalInput != null) {
			// Plain assignment replaces any submit handlers already on the input, whereas
			// UnregisterListeners removes just these with -=.
			m_generalInput.onSubmit = HandleSubmit;
		}

		if(m_secondaryInput != null) {
			m_secondaryInput.onSubmit = HandleSecondarySubmit;
		}
	}

	protected virtual void UnregisterListeners() {
		if (m_generalInput != null) {
			m_generalInput.onSubmit -= HandleSubmit;
		}

		if (m_secondaryInput != null) {
			m_secondaryInput.onSubmit -= HandleSecondarySubmit;
		}
	}

	protected virtual void HandleSubmit(string p_string) {
	}

	protected virtual void HandleSecondarySubmit(string p_string) {
	}

	protected override void Start() {
		base.Start();

		RegisterListeners();

		// The color maps and buffers exist only after this, so ConstructMessage and the color
		// lookups depend on Start having run.
		InitializeVariables();
	}

	protected override void OnDestroy () {
		base.OnDestroy ();

		UnregisterListeners ();
	}

	public void InitializeVariables() {
		m_nguiColors = new Dictionary<GameChatOrigin, string>();
		m_unityColors = new Dictionary<GameChatOrigin, Color>();

		m_nguiColors.Add(GameChatOrigin.None, "[FFFFFF]");
		m_unityColors.Add(GameChatOrigin.None, Color.white);

		m_nguiColors.Add(GameChatOrigin.MFA, "[167BC3]");
		// Each float is the matching hex byte over 255, e.g. 0x16 is 22 and 22/255 is about
		// 0.0863.
		m_unityColors.Add(GameChatOrigin.MFA, new Color(0.086274509f, 0.482352941f, 0.764705882f));

		m_nguiColors.Add(GameChatOrigin.Smokes, "[A2201F]");
		m_unityColors.Add(GameChatOrigin.Smokes, new Color(0.635294118f, 0.125490196f, 0.121568627f));

		m_nguiColors.Add(GameChatOrigin.Server, "[42FC00]");
		m_unityColors.Add(GameChatOrigin.Server, new Color(0.258823529f, 0.988235294f, 0f));

		m_nguiColors.Add(GameChatOrigin.Error, "[FF0000]");
		m_unityColors.Add(GameChatOrigin.Error, new Color(1f, 0f, 0f));

		m_chatMessages = new StringBuilder();
        m_teamChatMessages = new StringBuilder();
	}

	#endregion

	#region PUBLIC METHODS

	protected virtual string ConstructMessage(string p_channel, string p_sender, string p_message, GameChatOrigin p_color) {
		string coloredText = GetNGUIColor(p_color);
		StringBuilder messageFormatted = new StringBuilder();

		// A null channel is skipped but an empty one still adds an empty bracket pair, while an
		// empty sender is skipped. With channel "All", sender "P1", message "hi" and Server origin
		// the result is "[42FC00][All][-] [42FC00][P1][-] [FFFFFF]hi[-]".
		if(p_channel != null) {
			messageFormatted.Append(coloredText).Append("[").Append(p_channel).Append("][-] ");
		}
		if(!string.IsNullOrEmpty(p_sender)) {
			messageFormatted.Append(coloredText).Append("[").Append(p_sender).Append("][-] ");
		}
		messageFormatted.Append("[FFFFFF]");
		messageFormatted.Append(p_message).Append("[-]");

		return messageFormatted.ToString();
	}

	protected void ClearChat() {
		if(m_chatMessages != null) {
			// Setting Length to 0 empties the builders while keeping them for reuse.
			m_chatMessages.Length = 0;
		}

		if(m_teamChatMessages != null) {
			m_teamChatMessages.Length = 0;
		}

		if(m_secondaryText != null) {
			m_secondaryText.text = string.Empty;
		}

		if(m_generalText != null) 
		{
			m_generalText.text = string.Empty;
		}
	}

    /// <summary>
    /// Clean the input box. Should not unselect when overwritten.
    /// </summary>
	public void ClearInput(bool p_unselect = true) {
		if (m_generalInput != null) {
			m_generalInput.text = string.Empty;
			m_generalInput.defaultText = string.Empty;

			if (p_unselect) {
				m_generalInput.selected = false;
			}
		}
		
		if (m_secondaryInput != null) {
			m_secondaryInput.text = string.Empty;
			m_secondaryInput.defaultText = string.Empty;

			if(p_unselect) {
				m_secondaryInput.selected = false;
			}
		}
	}

	public void AddChatContent(string p_channel, string p_sender, string p_message, GameChatOrigin p_color, bool p_teamOnly = false, bool p_teamMessage = false) {
		string messageFormatted = ConstructMessage(p_channel, p_sender, p_message, p_color);

		// The general history gets every message unless it is team-only and not a team message;
		// team messages also go to the secondary history, so p_teamOnly true with p_teamMessage
		// false shows nothing.
		if (!p_teamOnly || p_teamMessage)
		{
			AppendMessage(m_generalText, m_chatMessages, messageFormatted);
		}

		if (p_teamMessage) {
			AppendMessage(m_secondaryText, m_teamChatMessages, messageFormatted);
		}
	}    

	protected void AppendMessage(UILabel p_label, StringBuilder p_builder, string p_line)
	{
		if (p_label == null || p_builder == null)
			return;

		// The line break goes before each line, so the label text starts with an empty line, and
		// the whole buffer is sent to the label again on every append.
		p_builder.AppendLine();

		p_builder.Append(p_line);

		p_label.text = p_builder.ToString();
	}
	
	protected string GetNGUIColor(GameChatOrigin p_color) {
		// Unknown origins fall back to white, the same as None.
		if(!m_nguiColors.ContainsKey(p_color)) {
			return "[FFFFFF]";
		}
		return m_nguiColors[p_color];
	}

	protected Color GetUnityColor(GameChatOrigin p_color) {
		if(!m_unityColors.ContainsKey(p_color)) {
			return Color.white;
		}
		return m_unityColors[p_color];
	}

	#endregion
}
