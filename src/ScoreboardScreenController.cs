/*
 * Drives the scoreboard screen. When shown, it sets the game mode, shortcut keys and full team
 * tables. While visible, it polls remaining time and team tickets every frame and pushes them to
 * the view only when they change. Team tables are also refreshed from ScoreTableUpdater's list
 * event, which is ignored while hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreboardScreenController : BallisticScreenController {
    
    protected ScoreboardScreen m_view {
        get {
            return base.m_view as ScoreboardScreen;
        }
    }

    protected override string Path {
        get {
            return "scoreboards";
        }
    }

    /// <summary>
    /// These cache the last values sent to the view. Start sets them to -1 so the first visible
    /// frame sends whatever the game mode reports, since clamped time and normal scores differ from
    /// it.
    /// </summary>
    private int m_lastBlueScoreSentToView;
    private int m_lastRedScoreSentToView;
    private int m_lastTimeLeftSentToView;

    #region Initialization

    protected override void Start() {
        base.Start();

        m_lastBlueScoreSentToView = -1;
        m_lastRedScoreSentToView = -1;
        m_lastTimeLeftSentToView = -1;

        QCApplication.Instance.ScoreTableUpdater.OnGameClientListUpdate += HandleScoreTableUpdated;
    }

    public override void OnViewEnabled() {
        base.OnViewEnabled();
        SetGameMode();

        m_view.SetShortcuts(OptionControls.GetKeyCode(KeyType.Suicide), OptionControls.GetKeyCode(KeyType.Menu));

        // Tables are pulled directly on show because list updates that arrive while hidden are
        // dropped by HandleScoreTableUpdated.
        UpdateScoreTables(QCApplication.Instance.ScoreTableUpdater.BluTeam, QCApplication.Instance.ScoreTableUpdater.RedTeam);
    }

    #endregion

    #region Unity Flow

    private void Update() {
        if(!IsVisible || GameController.gameController == null || GameController.gameController.gameMode == null) {
            return;
        }

        UpdateTimeLeft();
        UpdateTeamScores();
    }

    #endregion

    #region Event Handlers

    private void HandleScoreTableUpdated(List<GameClient> p_blueTeam, List<GameClient> p_redTeam) {
        if(!IsVisible) {
            return;
        }
        UpdateScoreTables(p_blueTeam, p_redTeam);
    }
    
    #endregion
    
    #region Update

    private void UpdateScoreTables(List<GameClient> p_blueTeam, List<GameClient> p_redTeam) {
        m_view.UpdateScoreTable(p_blueTeam, p_redTeam);
    }

    private void UpdateTimeLeft() {
        if(GameController.gameController == null || GameController.gameController.gameMode == null) {
            return;
        }
        
        // The cast truncates toward zero, so 12.9 becomes 12 and the view changes at most once per
        // whole value.
        int timeLeft = (int)GameController.gameController.gameMode.TimeLeft;

        // Time left should never be negative, even after the timer finishes,
        // but the server keeps sending updates
        if(timeLeft < 0) {
            timeLeft = 0;
        }

        if(m_lastTimeLeftSentToView != timeLeft) {
            m_lastTimeLeftSentToView = timeLeft;
            m_view.UpdateTimeLeft(m_lastTimeLeftSentToView);
        }
    }

    private void UpdateTeamScores() {        
        // mfaData is shown as the blue score and smokesData as the red score.
        int blueScore = GameController.gameController.gameMode.mfaData.HumanReadableTickets;
        int redScore = GameController.gameController.gameMode.smokesData.HumanReadableTickets;
        
        // Both scores are sent together when either changes, e.g. blue 40→39 with red unchanged at
        // 25 sends (39, 25).
        if(m_lastBlueScoreSentToView != blueScore || m_lastRedScoreSentToView != redScore) {
            m_lastBlueScoreSentToView = blueScore;
            m_lastRedScoreSentToView = redScore;
            m_view.UpdateScores(m_lastBlueScoreSentToView, m_lastRedScoreSentToView);
        }
    }
    
    private void SetGameMode() {
        m_view.SetGameMode(GetGameMode());
    }

    public GameModeType GetGameMode() {
        return GameController.gameController.gameMode.gameMode;
    }

    #endregion


    #region Device input checks

    // Hides help (Shown by controller when this screen shows)
    public void HideHelp() {
        m_view.HideHelp();
    }

    #endregion
}
