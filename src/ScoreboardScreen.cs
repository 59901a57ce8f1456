/*
 * Drives the in-match scoreboard: the countdown clock, the two team totals colored by who leads,
 * the game-mode title, shortcut hints and the player table. UpdateScoreTable sends the blue and
 * red client lists to either the free-for-all board or the team board. If SetCurrentScoreboard has
 * not run yet, it picks the board from the controller's game mode. In free-for-all it also shows
 * the local player's position. The winning, losing and tied captions are localized on each
 * OnEnable and reused by UpdateScores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScoreboardScreen : BallisticScreen
{
    [SerializeField]
    private UILabel m_blueTeamScoreLabel;
    [SerializeField]
    private UILabel m_redTeamScoreLabel;
    [SerializeField]
    private UILabel m_gameModeLabel;
    [SerializeField]
    private UILabel m_timeRemainingLabel;
    [SerializeField]
    private UILabel m_timeRemainingLabel2;
    [SerializeField]
    private TeamScoreBoardComponent m_teamScoreBoard;
    [SerializeField]
    private FFAScoreBoardComponent m_FFAScoreBoard;
    [SerializeField]
    private UILabel m_yourPosition;
    /// <summary>
    /// Board that receives the lists. It is null until SetCurrentScoreboard runs, either called
    /// directly or from UpdateScoreTable.
    /// </summary>
    private ScoreBoardComponent m_currentScoreBoard;
    [SerializeField]
    private Color m_winningTeamLabelColor;
    [SerializeField]
    private Color m_losingTeamLabelColor;

    protected ScoreboardScreenController m_controller
    {
        // The as-cast yields null if the attached controller is of another type.
        get { return base.m_controller as ScoreboardScreenController;}
    }

    private string m_localizedWinning;
    private string m_localizedLosing;
    private string m_localizedTied;

    [SerializeField]
    private UILabel m_lblSuicideShortcut;
    [SerializeField]
    private UILabel m_lblMenuShortcut;
    [SerializeField]
    private GameObject m_helpLabels;

    protected override void OnEnable()
    {
        // Cached here so UpdateScores does not look up the captions on each call.
        m_localizedWinning = NGUILocalization.Localize("winning_team_score");
        m_localizedLosing = NGUILocalization.Localize("losing_team_score");
        m_localizedTied = NGUILocalization.Localize("tied_team_score");
        base.OnEnable();
    }

    public void UpdateTimeLeft(int p_secondsLeft)
    {
        
        // 125 seconds gives 2 and 5, shown as "02:05". Minutes are not capped, so 6000 seconds
        // shows "100:00".
        int minutesLeft = p_secondsLeft / 60;
        int remainderSeconds = p_secondsLeft % 60;
        m_timeRemainingLabel.text = string.Format("{0:00}:{1:00}", minutesLeft, remainderSeconds);
        m_timeRemainingLabel2.text = string.Format("{0:00}:{1:00}", minutesLeft, remainderSeconds);
    }

    public void SetShortcuts(KeyCode p_suicideKey, KeyCode p_menuKey)
    {
        if (m_lblSuicideShortcut != null)
        {
            // Shows the bound key's localized name in square brackets. A missing label is skipped.
            m_lblSuicideShortcut.text = "[" + Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode(p_suicideKey) + "]";
        }

        if (m_lblMenuShortcut != null)
        {
            m_lblMenuShortcut.text = "[" + Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode(p_menuKey) + "]";
        }
    }

    public void UpdateScores(int p_blueTeamScore, int p_redTeamScore)
    {
        // On a tie, both totals get the losing color and the tied caption.
        if (p_blueTeamScore == p_redTeamScore)
        {
            m_blueTeamScoreLabel.color = m_losingTeamLabelColor;
            // The localized caption becomes part of the format string, and only the score fills
            // {0}.
            m_blueTeamScoreLabel.text = string.Format(m_localizedTied + ": {0}", p_blueTeamScore);
            m_redTeamScoreLabel.color= m_losingTeamLabelColor;
            m_redTeamScoreLabel.text = string.Format(m_localizedTied + ": {0}", p_redTeamScore);
        }
        else if (p_blueTeamScore > p_redTeamScore)
        {
                // For example, blue 10 against red 7: blue gets the winning color and caption, and
                // red gets the losing ones.
                m_blueTeamScoreLabel.color = m_winningTeamLabelColor;
                m_blueTeamScoreLabel.text = string.Format(m_localizedWinning + ": {0}", p_blueTeamScore);
                m_redTeamScoreLabel.color = m_losingTeamLabelColor;
                m_redTeamScoreLabel.text = string.Format(m_localizedLosing + ": {0}", p_redTeamScore);
        }
        else if (p_redTeamScore > p_blueTeamScore)
        {
                m_blueTeamScoreLabel.color = m_losingTeamLabelColor;
                m_blueTeamScoreLabel.text = string.Format(m_localizedLosing + ": {0}", p_blueTeamScore);
                m_redTeamScoreLabel.color = m_winningTeamLabelColor;
                m_redTeamScoreLabel.text = string.Format(m_localizedWinning + ": {0}", p_redTeamScore);
        }
    }

    public void SetGameMode(GameModeType p_gameMode)
    {
        // FreeForAll becomes the key "mode_freeforall_name", and the localized text is
        // upper-cased.
        m_gameModeLabel.text = NGUILocalization.Localize("mode_" + p_gameMode.ToString().ToLower() + "_name").ToUpper();
    }

    public void SetCurrentScoreboard(GameModeType p_gameMode)
    {
        // Only FreeForAll uses the FFA board; every other mode uses the team board. Only the
        // chosen board's GameObject stays active.
        bool showFFA = p_gameMode == GameModeType.FreeForAll;
        if (showFFA)
        {
            m_currentScoreBoard = m_FFAScoreBoard;
        }
        else
        {
            m_currentScoreBoard = m_teamScoreBoard;
        }

        m_FFAScoreBoard.gameObject.SetActive(showFFA);
        m_teamScoreBoard.gameObject.SetActive(!showFFA);
    }

    public void UpdateScoreTable(List<GameClient> p_blueList, List<GameClient> p_redList)
    {
        if (m_currentScoreBoard == null)
        {
            SetCurrentScoreboard(m_controller.GetGameMode());
        }
        m_currentScoreBoard.UpdateBothLists(p_blueList, p_redList);

        // The position is read after the lists are pushed, so it reflects this update.
        if (m_controller.GetGameMode() == GameModeType.FreeForAll)
        {
            m_yourPosition.text = m_FFAScoreBoard.GetPlayerPosition().ToString();
        }
    }

    public override void Hide()
    {
        base.Hide();
        // Re-enables the help labels turned off by HideHelp, so they show again the next time the
        // screen opens.
        if (!m_helpLabels.activeSelf)
        {
            m_helpLabels.SetActive(true);
        }
    }

    public void HideHelp()
    {
        m_helpLabels.SetActive(false);
    }
}
