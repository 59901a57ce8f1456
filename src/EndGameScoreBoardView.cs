using System.Collections.Generic;
using UnityEngine;
using com.branevia.platform;

/// <summary>
/// Final score screen: team scores with win, loss or tie, or an FFA ranking with the player's
/// position, plus rating, loading bar and the click-to-continue prompt.
/// </summary>
public class EndGameScoreBoardView : BallisticScreen
{
    /// <summary>
    /// The call in game object used to show this view.
    /// </summary>
    [SerializeField]
    private GameObject m_callViewIn;
    /// <summary>
    /// Blue team score label.
    /// </summary>
    [SerializeField]
    private UILabel m_blueTeamScoreLabel;
    /// <summary>
    /// Red team score label.
    /// </summary>
    [SerializeField]
    private UILabel m_redTeamScoreLabel;
    /// <summary>
    /// Victory or defeat label.
    /// </summary>
    [SerializeField]
    private UILabel m_victoryOrDefeatLabel;
    /// <summary>
    /// The rating label.
    /// </summary>
    [SerializeField]
    private UILabel m_ratingLabel;
    /// <summary>
    /// The rating label.
    /// </summary>
    [SerializeField]
    private UILabel m_ratingLabel2;
    /// <summary>
    /// The player's position if the mode is FFA.
    /// </summary>
    [SerializeField]
    private UILabel m_yourPosition;
    /// <summary>
    /// The team score board.
    /// </summary>
    [SerializeField]
    private TeamScoreBoardComponent m_teamScoreBoard;
    /// <summary>
    /// The ffa score board.
    /// </summary>
    [SerializeField]
    private FFAScoreBoardComponent m_FFAScoreBoard;
    /// <summary>
    /// The score board reference.
    /// </summary>
    private ScoreBoardComponent m_currentScoreBoard;
    /// <summary>
    /// The color for the team that won the match.
    /// </summary>
    [SerializeField]
    private Color m_winningTeamLabelColor;
    /// <summary>
    /// The color for the team that lost the match.
    /// </summary>
    [SerializeField]
    private Color m_losingTeamLabelColor;
    /// <summary>
    /// The loading bar call in.
    /// </summary>
    [SerializeField]
    private GameObject m_loadingBarCallIn;
    /// <summary>
    /// The loading bar call out.
    /// </summary>
    [SerializeField]
    private GameObject m_loadingBarCallOut;
    /// <summary>
    /// Indicates if the loading bar is visible.
    /// </summary>
    private bool m_loadingBarVisible;
    /// <summary>
    /// The localized won string.
    /// </summary>
    private string m_localizedWon;
    /// <summary>
    /// The localized lost.
    /// </summary>
    private string m_localizedLost;
    /// <summary>
    /// The localized string for tied match.
    /// </summary>
    private string m_localizedTied;
    /// <summary>
    /// The click to continue objects needed to show.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_clickToContinueObjects;
    /// <summary>
    /// The click to continue collider.
    /// </summary>
    [SerializeField]
    private Collider m_clickToContinueCollider;
    /// <summary>
    /// The progress bar component.
    /// </summary>
    [SerializeField]
    private LoadingBarComponent m_progressBar;
    /// <summary>
    /// Only read through IsMain by other code.
    /// </summary>
    [SerializeField]
    private bool m_isMain;

    [SerializeField]
    private GameObject m_sceneBackground;

    [SerializeField]
    private TweenPosition m_chatTween;

    protected EndGameScoreBoardController m_controller
    {
        get { return base.m_controller as EndGameScoreBoardController; }
    }

    public bool IsMain
    {
        get
        {
            return m_isMain;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_localizedWon = NGUILocalization.Localize("endgame_your_team_won");
        m_localizedLost = NGUILocalization.Localize("endgame_your_team_lost");
        m_localizedTied = NGUILocalization.Localize("endgame_teams_tied");

        m_FFAScoreBoard.SetView(this);
        m_teamScoreBoard.SetView(this);
    }

    /// <summary>
    /// Sets the score board component to be used.
    /// </summary>
    private void SetCurrentScoreBoard()
    {
        // Picks the FFA or team board by game mode and keeps only that one active.
        bool isFFA = m_controller.GetGameMode() == GameModeType.FreeForAll;
        if (isFFA)
        {
            m_currentScoreBoard = m_FFAScoreBoard;
        }
        else
        {
            m_currentScoreBoard = m_teamScoreBoard;
        }

        m_FFAScoreBoard.gameObject.SetActive(isFFA);
        m_teamScoreBoard.gameObject.SetActive(!isFFA);
    }

    /// <summary>
    /// FFA has no team totals, so nothing is updated in that mode.
    /// </summary>
    public void UpdateScores(int p_blueTeamScore, int p_redTeamScore)
    {
        if (m_controller.GetGameMode() == GameModeType.FreeForAll)
        {
            return;
        }
        bool teamWon = false;
        bool tie = false;
        // The strings are loaded again in case this runs before Awake has filled them.
        if (m_localizedWon == null || m_localizedTied == null || m_localizedLost == null)
        {
            m_localizedWon = NGUILocalization.Localize("endgame_your_team_won");
            m_localizedLost = NGUILocalization.Localize("endgame_your_team_lost");
            m_localizedTied = NGUILocalization.Localize("endgame_teams_tied");
        }

        // On a tie both scores use the losing color, while the result text uses the winning color.
        if (p_blueTeamScore == p_redTeamScore)
        {
            m_blueTeamScoreLabel.color = m_losingTeamLabelColor;
            m_blueTeamScoreLabel.text = p_blueTeamScore.ToString();
            m_redTeamScoreLabel.color = m_losingTeamLabelColor;
            m_redTeamScoreLabel.text = p_redTeamScore.ToString();

            m_victoryOrDefeatLabel.text = m_localizedTied;
            m_victoryOrDefeatLabel.color = m_winningTeamLabelColor;
            tie = true;
        }
        else if (p_blueTeamScore > p_redTeamScore)
        {
            m_blueTeamScoreLabel.color = m_winningTeamLabelColor;
            m_blueTeamScoreLabel.text = p_blueTeamScore.ToString();
            m_redTeamScoreLabel.color = m_losingTeamLabelColor;
            m_redTeamScoreLabel.text = p_redTeamScore.ToString();

            // A higher blue score is a win for the MFA team; a higher red score, below, is a win
            // for SMOKE.
            teamWon = UserProfile.CachedLocalGameClient.team == Team.MFA;
        }
        else if (p_redTeamScore > p_blueTeamScore)
        {
            m_blueTeamScoreLabel.color = m_losingTeamLabelColor;
            m_blueTeamScoreLabel.text = p_blueTeamScore.ToString();
            m_redTeamScoreLabel.color = m_winningTeamLabelColor;
            m_redTeamScoreLabel.text = p_redTeamScore.ToString();

            teamWon = UserProfile.CachedLocalGameClient.team == Team.SMOKE;
        }

        if (!tie)
        {
            if (teamWon)
            {
                m_victoryOrDefeatLabel.text = m_localizedWon;
                m_victoryOrDefeatLabel.color = m_winningTeamLabelColor;
            }
            else
            {
                m_victoryOrDefeatLabel.text = m_localizedLost;
                m_victoryOrDefeatLabel.color = m_losingTeamLabelColor;
            }
        }
    }

    /// <summary>
    /// The board is chosen on first use, so the game mode must be known before the first table
    /// update.
    /// </summary>
    public void UpdateScoreTable(List<GameClient> p_blueList, List<GameClient> p_redList)
    {
        if (m_currentScoreBoard == null)
        {
            SetCurrentScoreBoard();
        }
        m_currentScoreBoard.UpdateBothLists(p_blueList, p_redList);
        //set your position
        if (m_controller.GetGameMode() == GameModeType.FreeForAll)
        {
            // Read only after the lists are merged, as the merge is what sets the position.
            m_yourPosition.text = m_FFAScoreBoard.GetPlayerPosition().ToString();
        }
    }

    public void UpdatePlayerRating(int rating)
    {
        m_ratingLabel.text = rating.ToString();
        m_ratingLabel2.text = rating.ToString();
    }

    public override void Show()
    {
        m_callViewIn.SendMessage("OnClick");
    }

    public void EnableClickToContinue()
    {
        m_loadingBarCallOut.SendMessage("OnClick");
        SetClickToContinueState(true);
    }

    public void DisableClickToContinue()
    {
        SetClickToContinueState(false);
    }

    public void Continue()
    {
        Hide();
    }

    /// <summary>
    /// Turning off the object leads on to the next screen; a disabled script does not.
    /// </summary>
    protected override void OnDisable()
    {
        if (this.enabled)
        {
            m_controller.ContinueToNextScreen();
        }
    }

    /// <summary>
    /// Refreshes the loading bar with the provided progress.
    /// </summary>
    /// <param name='p_progress'>
    /// A 0 to 1 value representing the progress.
    /// </param>
    public void SetLoadingProgress(float p_progress)
    {
        // The call-in runs only once, and only while the object is active; a later call just moves
        // the bar.
        if (m_progressBar != null)
        {
            if (!m_loadingBarVisible && gameObject.activeInHierarchy)
            {
                m_loadingBarVisible = true;
                m_loadingBarCallIn.SendMessage("OnClick");
            }
            m_progressBar.SetLoadingProgress(p_progress, true);
        }
    }

    /// <summary>
    /// The background moves with the screen and is reset to unit scale, zero local position and no
    /// rotation under the new parent.
    /// </summary>
    public override void SwitchParent(Transform p_newParent)
    {
        base.SwitchParent(p_newParent);
        m_sceneBackground.transform.parent = p_newParent;
        m_sceneBackground.transform.localScale = Vector3.one;
        m_sceneBackground.transform.localPosition = Vector3.zero;
        m_sceneBackground.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Sets the state of the click to continue.
    /// </summary>
    /// <param name='p_state'>
    /// State of the ClickToContinueCollider.
    /// </param>
    private void SetClickToContinueState(bool p_state)
    {
        // The progress bar is turned off only when enabling the prompt. Null entries in the list
        // are skipped.
        if (m_progressBar != null && p_state)
        {
            m_progressBar.Disable();
        }
        if (m_clickToContinueCollider != null)
        {
            m_clickToContinueCollider.enabled = p_state;
        }
        for (int i = 0; i < m_clickToContinueObjects.Count; i++)
        {
            if (m_clickToContinueObjects[i] == null)
            {
                continue;
            }
            m_clickToContinueObjects[i].SetActive(p_state);
        }
    }

    public void OnAddFriendClick(string p_rumKey)
    {
        m_controller.OnAddFriendClick(p_rumKey);
    }

    //When joining again
    public void TriggerEndgameScene()
    {
        m_chatTween.enabled = true;
        SetClickToContinueState(true);
    }
}
