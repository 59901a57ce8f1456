/*
 * Pre-match briefing screen: shows both team rosters and lets the local player ask to switch
 * sides. Start subscribes to roster updates from the score table and to team-join results, then
 * sets the starting team, the change-team arrow and the button state. A switch is sent as a
 * network event, and the view refreshes the button only when a join result reports success. The
 * room getters all read the current room's map.
 */
using com.branevia.platform;
using System.Collections.Generic;
using UnityEngine;

public class BriefingController : BallisticScreenController
{
    private ScoreBoardUpdater m_scoreBoard;
    /// <summary>
    /// Team sizes from the latest roster update.
    /// </summary>
    private int m_mfaCount;
    private int m_smokesCount;

    protected override string Path
    {
        get
        {
            return "briefing";
        }
    }

    protected BriefingView m_view
    {
        get
        {
            return base.m_view as BriefingView;
        }
    }

    protected override void Start()
    {
        QCApplication.Instance.ScoreTableUpdater.OnGameClientListUpdate += UpdateScoreBoard;
        NetworkManager.networkManager.gameController.onUserJoinTeam += JoinTeam;
        m_view.SetStartingTeam();
        SetChangeTeamArrow();
        m_view.UpdateChangeTeamButton();
    }

    public void SetChangeTeamArrow()
    {
        // Only the Smoke side initializes the arrow; an MFA player leaves the view as it is.
        if (UserProfile.LocalGameClient.team == Team.SMOKE)
            m_view.InitializeChangeTeamArrow(true);
    }

    public void UpdateScoreBoard(List<GameClient> p_mfa, List<GameClient> p_smokes)
    {
        // Stored before the view is redrawn so the refreshed button sees the new counts.
        this.m_mfaCount = p_mfa.Count;
        this.m_smokesCount = p_smokes.Count;
        this.m_view.UpdateScoreTable(p_mfa, p_smokes);
        this.m_view.UpdateChangeTeamButton();
    }

    public GameModeType GetGameMode()
    {
        return GameController.gameModeType;
    }

    public GameMap GetMap()
    {
        return NetworkManager.networkManager.roomController.CurrentRoomInfo.map.Map;
    }

    public bool IsCurrentMapAlpha()
    {
        return NetworkManager.networkManager.roomController.CurrentRoomInfo.map.IsAlpha;
    }

    public bool IsCurrentMapBeta()
    {
        return NetworkManager.networkManager.roomController.CurrentRoomInfo.map.IsBeta;
    }

    public int GetMaxPlayersPerTeam()
    {
        // Integer division of the map's player cap: 10 gives 5 per team, and an odd 9 gives 4.
        return NetworkManager.networkManager.roomController.CurrentRoomInfo.map.MaxPlayers / 2;
    }

    public void ChangeTeams()
    {
        UserJoinTeamEvent e = new UserJoinTeamEvent();
        // Requests the other side: MFA asks for SMOKE, and any other team asks for MFA.
        if (UserProfile.LocalGameClient.team == Team.MFA)
        {
            e.team = Team.SMOKE;
        }
        else
        {
            e.team = Team.MFA;
        }
        NetworkManager.networkManager.gameController.RaiseNetworkEvent(e);
    }

    public Team GetUserTeam()
    {
        return UserProfile.LocalGameClient.team;
    }

    public bool CanUserSwitchTeams()
    {
        return true;
    }

    public void JoinTeam(UserJoinTeamEvent e)
    {
        // A failed join leaves the button untouched.
        if (e.succes)
        {
            this.m_view.UpdateChangeTeamButton();
        }
    }
}
