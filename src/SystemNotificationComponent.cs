/*
 * Drives one news notification row that shows a skill-point reminder, a friend invitation or a
 * server message. Each Set method stores its data and a message type, then rebuilds the label
 * through SetText, and OnLocalize rebuilds it again from the same stored state. Accept, Decline
 * and GoToSkills forward the stored user key or hero to the view, and they do nothing until
 * SetView has supplied one.
 */
using UnityEngine;

public class SystemNotificationComponent : MonoBehaviour
{
    private enum MessageType
    {
        None,
        Skills,
        FriendInvitation,
        ServerMessage
    }

    private NewsScreenView m_view;
    /// <summary>
    /// Stays None until one of the Set methods runs, and SetText then writes an empty label.
    /// </summary>
    private MessageType m_type = MessageType.None;
    /// <summary>
    /// Holds the friend's nickname or the server message key, depending on the current type.
    /// </summary>
    private string m_strTemp;
    private string m_gukey;

    [SerializeField]
    private FriendIconComponent m_icon;

    [SerializeField]
    private UISprite m_sprite;

    private string m_hero;

    [SerializeField]
    private UILabel m_label;
    public UISprite DivisionBar;

    [SerializeField]
    private GameObject m_callout;

    public void SetView(NewsScreenView p_view) 
    {
        m_view = p_view;
    }

    public void SetUser(string p_gukey)
    {
        m_gukey = p_gukey;
        // Passes the same key to the icon component so that it can show that user.
        m_icon.SetGukey(p_gukey);
    }

    public void SetSprite(string p_hero)
    {
        if (m_sprite != null)
        {
            // The sprite name is the hero name with a "_tb" suffix, and a missing sprite reference
            // is skipped.
            m_sprite.spriteName = p_hero + "_tb";
            // Marks the sprite as changed so that the new sprite name takes effect.
            m_sprite.MarkAsChanged();
        }
    }

    private void SetText()
    {
        string txtTemp = string.Empty;

        switch (m_type)
        {
            case MessageType.Skills:
                // Puts the hero's localized item name into the skill-points template.
                txtTemp = string.Format(NGUILocalization.Localize("assign_skill_points"), NGUILocalization.Localize("item_" + m_hero + "_name"));
                break;

            case MessageType.FriendInvitation:
                txtTemp = string.Format(NGUILocalization.Localize("friend_invitation"), m_strTemp);
                break;

            case MessageType.ServerMessage:
                // Shows the raw key whenever the localized text, with every '*' removed, equals
                // the key. Otherwise it shows the localized text. For example, if "abc" localized
                // to "*abc*", the label would show "abc".
                txtTemp = (NGUILocalization.Localize(m_strTemp).Replace("*", string.Empty) == m_strTemp) ? m_strTemp : NGUILocalization.Localize(m_strTemp);
                break;
        }

        m_label.text = txtTemp;
    }

    public void SetHeroSkills(string p_hero)
    {
        m_type = MessageType.Skills;
        m_hero = p_hero;
        SetText();
    }

    void OnLocalize()
    {
        // Rebuilds the text from the stored type and data, so the label follows a language change
        // without the data being set again.
        SetText();
    }

    public void SetName(string p_nickname)
    {
        m_type = MessageType.FriendInvitation;
        m_strTemp = p_nickname;
        SetText();
    }

    public void SetMessage(string p_key)
    {
        m_type = MessageType.ServerMessage;
        m_strTemp = p_key;
        SetText();
    }

    private void Accept()
    {
        if (m_view != null)
            m_view.FriendRequest(m_gukey, true);
    }

    private void Decline()
    {
        if (m_view != null)
            m_view.FriendRequest(m_gukey, false);
    }

    private void GoToSkills()
    {
        if (m_view != null)
            m_view.GoToSkills(m_hero);
    }

}
