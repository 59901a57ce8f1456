/*
 * HUD for capture-point and free-for-all modes. A coroutine started in Awake waits until the game
 * controller and its game mode exist, records the mode type and subscribes to mode updates, mode
 * events and capture-point changes; each handler only pushes values into the view. OnDestroy
 * removes the same handlers, checking that the controllers still exist before touching them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.branevia.platform;
using UnityEngine;

public class CPModeHUDController : BallisticScreenController
{
    /// <summary>
    /// Recorded once in DelayedInitRoutine; it picks the branch OnGameModeUpdate takes for the rest
    /// of the match.
    /// </summary>
    private GameModeType m_gameMode;

    protected override string Path
    {
        get { return "_hud_capture_point"; }
    }

    protected CPModeHUDView m_view
    {
        get
        {
            return base.m_view as CPModeHUDView;
        }
    }

    public void Reset()
    {
        m_view.Hide();
    }

    /// <summary>
    /// Polls once per frame until both objects exist, so the HUD can be created before the game
    /// controller is ready.
    /// </summary>
    IEnumerator DelayedInitRoutine()
    {
        while (GameController.gameController == null) yield return null;
        while (GameController.gameController.gameMode == null) yield return null;

        m_gameMode = GameController.gameController.gameMode.gameMode;

        GameController.gameController.gameMode.onGameModeUpdate += OnGameModeUpdate;
        NetworkManager.networkManager.gameController.onGameModeEvent += OnGameModeEvent;
        EnvironmentAwarenessSystem.OnCapturePointChanged += OnCapturePointChanged;
    }

    private void OnGameModeEvent(GameModeEvent p_evt)
    {
        switch (p_evt.action)
        {
            case GameModeAction.CompletePointCapture:
                CapturePointEvent cpe = new CapturePointEvent(p_evt.parameters);
                // The first letter minus 65 ('A') gives the point index: "A" is 0, "B" is 1. Any
                // owner other than MFA is reported as SMOKE.
                m_view.NotifyCapture(cpe.PointName[0] - 65, (cpe.Owner == PointOwner.MFA ? Team.MFA : Team.SMOKE));
                break;
        }
    }

    /// <summary>
    /// Expects foes sorted by descending score and returns the 1-based rank at the first foe the
    /// player equals or beats, so ties rank the player ahead. With score 50 and foes [80, 50, 20]
    /// it returns 2; with score 10 it returns 4; with no list it returns 1.
    /// </summary>
    private int GetPlayerPosition(int p_score, List<GameClient> p_foes)
    {
        if (p_foes == null) { return 1; }

        for (int i = 0; i < p_foes.Count; i++)
        {
            if (p_score >= p_foes[i].score)
            {
                return i + 1;
            }
        }
        return p_foes.Count + 1;
    }

    private void OnGameModeUpdate(GameModeUpdateEvent p_evt)
    {
        // The view is given one less than TimeLeft.
        m_view.SetTimer(p_evt.TimeLeft - 1);

        switch (m_gameMode)
        {
            case GameModeType.FreeForAll:
                // In free-for-all the room still files its players under both teams: the local
                // client's own score is ranked against every other client of both lists.
                int score = UserProfile.LocalGameClient.score;
                m_view.SetFFAScore(score, GetPlayerPosition(score, QCApplication.Instance.ScoreTableUpdater.BluTeam.Concat(QCApplication.Instance.ScoreTableUpdater.RedTeam).Where(c => c != UserProfile.LocalGameClient).OrderByDescending(c => c.score).ToList()));
                break;
            default:
                // Team modes show each side's readable ticket count and ticket ratio.
                m_view.SetScore(Team.MFA, p_evt.gameModeInfo.mfaData.HumanReadableTickets, p_evt.gameModeInfo.mfaData.ticketRatio);
                m_view.SetScore(Team.SMOKE, p_evt.gameModeInfo.smokesData.HumanReadableTickets, p_evt.gameModeInfo.smokesData.ticketRatio);
                break;
        }
    }

    private void OnCapturePointChanged(EnvironmentAwarenessSystem.CapturePointInfo p_info)
    {
        // Same letter-to-index mapping as NotifyCapture.
        m_view.SetPointStatus(p_info.Name[0] - 65, p_info.Owner, p_info.Contestant, p_info.ClaimAmount);
    }

    protected override void Awake()
    {
        base.Awake();
        StartCoroutine(DelayedInitRoutine());
    }

    private void OnDestroy()
    {
        if (GameController.gameController != null && GameController.gameController.gameMode != null)
            GameController.gameController.gameMode.onGameModeUpdate -= OnGameModeUpdate;
        if (NetworkManager.networkManager != null && NetworkManager.networkManager.gameController != null)
            NetworkManager.networkManager.gameController.onGameModeEvent -= OnGameModeEvent;
        // The static event is always unsubscribed, since it needs no instance check.
        EnvironmentAwarenessSystem.OnCapturePointChanged -= OnCapturePointChanged;
    }
}
