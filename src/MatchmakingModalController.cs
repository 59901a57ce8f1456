/*
 * Shows the matchmaking wait modal; cancelling stops matchmaking and reopens the invite modal that
 * opened it. The cancel button appears only for a solo player or a party owner.
 */
using UnityEngine;
using Branevia.Ballistic.Party;

public class MatchmakingModalController : BallisticScreenController
{
	protected override string Path { get { return "_poupup_matchmaking"; } }

	protected MatchmakingModal m_view { get { return base.m_view as MatchmakingModal; } } 

	private BallisticScreenController m_callback;

	public void CancelMatchmaking()
	{
		QCApplication.Instance.Matchmaking.CancelMatchmaking();
		if(m_callback != null)
		{
			m_callback.Show();
			m_callback = null;
		}
	}

	internal void Show( InviteFriendsModalController p_callback )
	{
		Show();
		this.m_callback = p_callback;

		bool t_cancelButtonVisibility = ( PartyServices.Instance.HasParty && PartyServices.Instance.IsOwner ) || (!PartyServices.Instance.HasParty);
		m_view.SetCancelButtonVisibility(t_cancelButtonVisibility);
	}
}
