/*
 * Drives the post-match menu. On Start it leaves the game room and listens for party leave events
 * until it is destroyed. It also sets the view's labels for party or solo play. Play Again rejoins
 * the last event, queues the next game, or opens the invite screen when in a party. Quit disbands
 * a party this player owns, leaves one they joined, or opens the quit-game dialog when solo.
 */
using System;

using Branevia.Ballistic.Party;
using UnityEngine;

public class MenuMatchResultsController : BallisticScreenController
{
    protected MenuMatchResultsView m_view { get { return base.m_view as MenuMatchResultsView; } }

    protected override string Path { get { return "_menu_match_results"; } }

    protected override void Start()
    {
        base.Start();

        PartyServices.Instance.OnLeaveEvent += HandleLeaveEvent;
        NetworkManager.networkManager.roomController.LeaveRoom(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unsubscribing stops the party service from calling into a destroyed screen.
        PartyServices.Instance.OnLeaveEvent -= HandleLeaveEvent;
    }

    private void HandleLeaveEvent(PartyLeaveEvent obj)
    {
        // Only the local player's own departure switches the labels back to solo.
        if (obj.PlayerGukey.Equals(com.branevia.platform.UserProfile.Instance.RumPlayerId))
        {
            m_view.SetParty(false);
        }
    }

    public override void OnViewEnabled()
    {
        if (PartyServices.Instance.HasParty)
        {
            m_view.SetParty(true);
        }
        else
        {
            m_view.SetTournament(false);
        }

        Debug.Log(PartyServices.Instance.ToString());
    }

    public void PlayAgain()
    {
        QCApplication.Instance.OnBoarding.NotifyWaitingVisitToStore();
        QCApplication.Instance.Matchmaking.ResetOnBoardingMatch();

        if (!PartyServices.Instance.HasParty)
        {
            // A positive last-selected event id sends the player back to that event; otherwise the
            // next queued game is processed.
            if (MatchmakingController.LastSelectedEvent > 0)
            {
                QCApplication.Instance.Matchmaking.JoinEvent(MatchmakingController.LastSelectedEvent);
            }
            else
            {
                QCApplication.Instance.Matchmaking.ProcessNextQueuedGame();
            }
        }
        else
        {
            QCApplication.Instance.UI.Modal.InviteFriends.Show();
        }
    }

    public void Shop()
    {
        QCApplication.Instance.UI.Shop.OpenShop(null, ShopType.None, com.branevia.ballistic.model.item.game.hero.HeroClass.None);
    }

    public void QuitMatch()
    {
        if (PartyServices.Instance.HasParty)
        {
            if (PartyServices.Instance.IsOwner)
            {
                PartyServices.Instance.Disband();
            }
            else
            {
                PartyServices.Instance.Leave();
            }
        }
        else
        {
            QCApplication.Instance.UI.Modal.QuitGame.QuitGame();
        }
    }
}
