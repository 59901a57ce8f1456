/*
 * Controls the end-of-match scoreboard, which can be shown in two views: the one at this
 * controller's own path and a second one fetched under "endgame_scoreboards". Every update goes to
 * the primary view and, when the second one exists, is mirrored to it. On enable both views are
 * filled with team rosters from the application's ScoreTableUpdater, plus ticket totals and the
 * player's rating from BaseGameMode.GameEndData. The remaining public methods are callbacks used
 * by the views.
 */
using System.Collections.Generic;

using UnityEngine;

using com.branevia.ballistic.model.settings;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.weapon;

public class EndGameScoreBoardController : BallisticScreenController
{
	/// <summary>
	/// Secondary view, null when GetView finds none; each method that uses it checks for null
	/// first.
	/// </summary>
	protected EndGameScoreBoardView m_endGameScoresView;

    protected override string Path
    {
        get
        {
            return "endboard_scoreboards";
        }
    }

    protected EndGameScoreBoardView m_view
    {
		get
		{
			return base.m_view as EndGameScoreBoardView;
		}
    }

	public bool IsMainVisible
	{
		get
		{
			// && binds tighter than ||, so this is true when either view is both main and visible.
			return m_view != null && m_view.IsMain && m_view.IsVisible ||
				(m_endGameScoresView != null && m_endGameScoresView.IsMain && m_endGameScoresView.IsVisible);
		}
	}

	protected override void InitializeView ()
	{
		base.InitializeView();

		m_endGameScoresView = (EndGameScoreBoardView)GetView( "endgame_scoreboards", null );

		if( m_endGameScoresView != null )
		{
			// The secondary view gets this controller too, so its callbacks reach the same
			// methods.
			m_endGameScoresView.SetController( this );
		}
	}

    #region View management.

	public override void OnViewEnabled()
	{
		base.OnViewEnabled();

        // With no updater, none of the three updates run and the views keep their previous
        // contents.
        if (QCApplication.Instance.ScoreTableUpdater != null)
        {
            this.UpdateScoreTables(
                QCApplication.Instance.ScoreTableUpdater.BluTeam,
                QCApplication.Instance.ScoreTableUpdater.RedTeam );
            this.UpdateTeamScores();
            this.UpdatePlayerRating();
        }
    }

    private void UpdateScoreTables( List<GameClient> p_blueTeam, List<GameClient> p_redTeam )
    {
		m_view.UpdateScoreTable( p_blueTeam, p_redTeam );

		if( m_endGameScoresView != null )
		{
			m_endGameScoresView.UpdateScoreTable( p_blueTeam, p_redTeam );
		}
	}

    private void UpdateTeamScores()
    {
		// Blue shows the tickets of mfaData and red those of smokesData.
		int _blueTeamPoints =	BaseGameMode.GameEndData.gameModeInfo.mfaData.HumanReadableTickets;
		int _redTeamPoints =	BaseGameMode.GameEndData.gameModeInfo.smokesData.HumanReadableTickets;

		m_view.UpdateScores( _blueTeamPoints, _redTeamPoints );

		if( m_endGameScoresView != null )
		{
			m_endGameScoresView.UpdateScores( _blueTeamPoints, _redTeamPoints );
		}
	}

	private void UpdatePlayerRating()
	{
		m_view.UpdatePlayerRating( BaseGameMode.GameEndData.CurrentPlayerRating );

		if( m_endGameScoresView != null )
		{
			m_endGameScoresView.UpdatePlayerRating( BaseGameMode.GameEndData.CurrentPlayerRating );
		}
	}

	#endregion
	#region Public Methods

	public GameModeType GetGameMode ()
	{
		return GameController.gameModeType;
	}

	public void EnableContinueButton ()
	{
		this.m_view.EnableClickToContinue ();
	}

	public void ContinueToNextScreen ()
	{
		// Each UI part is optional and is skipped when absent.
		if (QCApplication.Instance.UI.GameHudChat != null)
		{
			QCApplication.Instance.UI.GameHudChat.ForceHide();
		}

		if (QCApplication.Instance.UI.OnBoarding != null)
		{
			QCApplication.Instance.UI.OnBoarding.FinishFirstMatch.Show();
		}
	}

	public void SetProgress( float p_progress )
	{
		this.m_view.SetLoadingProgress( p_progress );

		if( m_endGameScoresView != null )
		{
			m_endGameScoresView.SetLoadingProgress( p_progress );
		}
	}

	public void OnAddFriendClick( string p_rumKey )
	{
		RelationshipManager.Instance.OfferRumbleFriendship( p_rumKey );
	}
	#endregion

	public void TriggerEndgameScene()
	{
		m_view.TriggerEndgameScene();
	}
}
