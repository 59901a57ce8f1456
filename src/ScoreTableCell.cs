/*
 * Fills one row of the score table with a player's rank, name, kills, deaths, score and class
 * icon, and manages the row's add-friend controls. UpdateInfo writes the whole row and hides the
 * friend objects. SetFriendStatus, called after it, shows either the button or the pending marker.
 * OnAddFriendClick hands the stored key to the ScoreBoardComponent given by SetComponent.
 */
using UnityEngine;
using System;
using com.branevia.ballistic.model.item.game.hero;

/// <summary>
/// Score table row.
/// </summary>
public class ScoreTableCell : MonoBehaviour
{

    [SerializeField]
    private GameObject m_goFriendAdded;
    [SerializeField]
    private GameObject m_goAddFriendButton;
    [SerializeField]
    private GameObject m_goRequestPending;

    public UILabel PlayerNameLabel;
    public UILabel KillsLabel;
    public UILabel DeathsLabel;
    public UILabel ScoreLabel;
    public UISprite PlayerIcon;
    public UILabel NumberLabel;

    /// <summary>
    /// Last color applied. It lets UpdateInfo skip recoloring six widgets when a row keeps its
    /// color between refreshes.
    /// </summary>
    private Color m_lastColor;
    private string m_rumKey;
    private ScoreBoardComponent m_component;

    public void SetComponent(ScoreBoardComponent p_component)
    {
        m_component = p_component;
    }

    public void UpdateInfo(int p_level, string p_name, string p_kills, string p_deaths, string p_score, HeroClass p_class, Color lineColor)
    {
        if (NumberLabel != null)
        {
            // A level of zero or below shows "-", while 3 shows "3".
            NumberLabel.text = p_level <= 0 ? "-" : p_level.ToString();
        }
        DeathsLabel.text = p_deaths;
        KillsLabel.text = p_kills;
        if (m_goFriendAdded != null)
        {
            m_goFriendAdded.SetActive(false);
        }
        if (m_goAddFriendButton != null)
        {
            m_goAddFriendButton.SetActive(false);
        }

        PlayerNameLabel.text = p_name;
        ScoreLabel.text = p_score;
        // The sprite name is the lower-cased enum name of the class.
        PlayerIcon.spriteName = p_class.ToString().ToLower();
        PlayerIcon.MakePixelPerfect();

        if (m_lastColor != lineColor)
        {
            KillsLabel.color = lineColor;
            ScoreLabel.color = lineColor;
            PlayerIcon.color = lineColor;
            DeathsLabel.color = lineColor;
            PlayerNameLabel.color = lineColor;
            if (NumberLabel != null)
            {
                NumberLabel.color = lineColor;
            }
            m_lastColor = lineColor;
        }
    }

    public void SetFriendStatus(string p_key, bool p_isMe, bool p_isFriend, bool p_isRequestPending)
    {
        m_rumKey = p_key;
        // For the local player the key is still stored, but the friend objects keep whatever state
        // UpdateInfo left them in.
        if (p_isMe)
        {
            return;
        }
        // The button shows only when the player is neither a friend nor pending. The pending
        // marker shows only when a request is pending and the player is not already a friend.
        // m_goFriendAdded is not touched here.
        m_goAddFriendButton.SetActive(!p_isFriend && !p_isRequestPending);
        m_goRequestPending.SetActive(!p_isFriend && p_isRequestPending);
    }

    public bool HasAddFriendButton()
    {
        // SetFriendStatus and OnAddFriendClick use both objects without null checks, so this
        // reports whether the row supports them.
        return m_goAddFriendButton != null && m_goRequestPending != null;
    }

    public enum ScoreTableInfoType
    {
        Name, Kills, Deaths, Score
    }

    /// <summary>
    /// Changes a single label's text and leaves colors, icon and friend objects as they are.
    /// </summary>
    public void UpdateInfo(ScoreTableInfoType p_type, string p_value)
    {
        switch (p_type)
        {
            case ScoreTableInfoType.Deaths:
                DeathsLabel.text = p_value;
                break;
            case ScoreTableInfoType.Kills:
                KillsLabel.text = p_value;
                break;
            case ScoreTableInfoType.Name:
                PlayerNameLabel.text = p_value;
                break;
            case ScoreTableInfoType.Score:
                ScoreLabel.text = p_value;
                break;
        }
    }

    void OnAddFriendClick()
    {
        // Switches to the pending state before the request goes out. m_component and m_rumKey must
        // already have been set by SetComponent and SetFriendStatus.
        m_goAddFriendButton.SetActive(false);
        m_goRequestPending.SetActive(true);
        m_component.OnAddFriendClick(m_rumKey);
    }
}
