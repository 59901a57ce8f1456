/*
 * Fills one friend row from a FriendInfo and picks one of six display states, each of which
 * toggles the invite button, the "sent" marker and the "cannot play" panel and sets the matching
 * localized label. SetInfo chooses the state by priority: playing, then in a party, then no heroes
 * on the bracket, then already invited, otherwise invitable. A click on the button either messages
 * an in-game friend or marks the row as invited and forwards the invite, in both cases through the
 * owning list given by SetComponent.
 */
using UnityEngine;

public class FriendListComponentItem : MonoBehaviour
{
	public enum State
	{
		SendInvitation,
		InvitationSent,
		MessageSent,
		NoBracket,
		HasParty,
		Ingame
	}

	private FriendListComponentItem.State	m_state				= State.SendInvitation;
	[SerializeField]
	private UILabel			m_lblName			= null;
	[SerializeField]
	private UILabel			m_lblLeague			= null;
	[SerializeField]
	private UILabel			m_lblStatus			= null;
	[SerializeField]
	private UILabel			m_lblBadStatus			= null;
	[SerializeField]
	private UILabel			m_lblMessageSent		= null;
	[SerializeField]
	private UILabel			m_lblBtnInvite			= null;
	[SerializeField]
	private GameObject		m_goInviteButton		= null;
	[SerializeField]
	private GameObject		m_goInviteSent			= null;
	[SerializeField]
	private GameObject		m_goCannotPlay			= null;
	[SerializeField]
	private UIButtonMultiTarget	m_btnInvite			= null;
	[SerializeField]
	private FriendIconComponent	m_icon				= null;

	private FriendListComponent	m_component			= null;
	/// <summary>
	/// Set by SetInfo; OnInvite reads its key and the NoBracket state reads its bracket limits, so
	/// SetInfo must come before those.
	/// </summary>
	private InviteFriendsModalController.FriendInfo m_info = null;

	private void SetName( string p_name )
	{
		m_lblName.text = p_name;
		name = p_name;
	}

	private void SetLeague( string p_league )
	{
		// The key is built from the league string, e.g. a league of "3" looks up "league_name_3".
		m_lblLeague.text = NGUILocalization.Localize( string.Format("league_name_{0}", p_league) );
	}

	private void SetStatus( string p_status )
	{
		m_lblStatus.text = p_status;
	}

	private void SetGukey( string p_gukey )
	{
		m_icon.SetGukey( p_gukey );
	}

	/// <summary>
	/// The same button serves both paths; in the Ingame state its label reads as a message button,
	/// so the current state decides what a click does.
	/// </summary>
	private void OnInvite()
	{
		if( m_state == State.Ingame )
		{
			m_component.Message( m_info.Gukey );
		}
		else
		{
			// The state is switched before forwarding so the button is hidden at once; a later
			// SetFriendInvited on the list turns it into MessageSent.
			SetState( State.InvitationSent );
			m_component.Invite( m_info.Gukey );
		}

	}

	public void SetState( State p_state )
	{
		m_state = p_state;
		// Every case sets all three panels, so nothing from the previous state stays visible; only
		// the label on the shown panel is updated.
		switch( m_state )
		{
		case State.Ingame:
			m_goInviteButton.SetActive( true );
			m_goInviteSent.SetActive( false );
			m_goCannotPlay.SetActive( false );
			m_lblBadStatus.text = NGUILocalization.Localize( "play_with_friends_playing_now" );
			m_lblBtnInvite.text = NGUILocalization.Localize( "play_with_friends_message" );
			break;
		case State.InvitationSent:
			m_goInviteButton.SetActive( false );
			m_goInviteSent.SetActive( true );
			m_goCannotPlay.SetActive( false );
			m_lblMessageSent.text = NGUILocalization.Localize( "notifications_invited" );
			break;
		case State.MessageSent:
			m_goInviteButton.SetActive( false );
			m_goInviteSent.SetActive( true );
			m_goCannotPlay.SetActive( false );
			m_lblMessageSent.text = NGUILocalization.Localize( "play_with_friends_message_sent" );
			break;
		case State.NoBracket:
			m_goInviteButton.SetActive( false );
			m_goInviteSent.SetActive( false );
			m_goCannotPlay.SetActive( true );
			// The localized text is used as a format string, with the lower limit and then the
			// upper limit as its arguments.
			m_lblBadStatus.text = string.Format( NGUILocalization.Localize("play_with_friends_no_bracket"), m_info.BracketLowerLimit, m_info.BracketUpperLimit );
			break;
		case State.HasParty:
			m_goInviteButton.SetActive( false );
			m_goInviteSent.SetActive( false );
			m_goCannotPlay.SetActive( true );
			m_lblBadStatus.text = NGUILocalization.Localize( "play_with_friends_has_party" );
			break;
		case State.SendInvitation:
			m_goInviteButton.SetActive( true );
			m_goInviteSent.SetActive( false );
			m_goCannotPlay.SetActive( false );
			m_lblBtnInvite.text = NGUILocalization.Localize( "invite" );
			break;
		}
	}

	public void SetInfo( InviteFriendsModalController.FriendInfo p_info )
	{
		m_info = p_info;
		SetName( m_info.Name );
		SetLeague( m_info.League );
		SetGukey( m_info.Gukey );
		// Status is looked up by its lowercased enum name, e.g. Ingame gives the key "ingame".
		SetStatus( NGUILocalization.Localize( m_info.Status.ToString().ToLower() ) );
		// Order matters: a friend who is playing and also in a party shows Ingame, and WasInvited
		// only shows when none of the blocking conditions hold.
		if( m_info.IsPlaying || m_info.Status.Equals(PlayerStatus.Status.Ingame) )
		{
			SetState( State.Ingame );
		}
		else if( m_info.HasParty )
		{
			SetState( State.HasParty );
		}
		else if( !m_info.HasHeroesOnBracket )
		{
			SetState( State.NoBracket );
		}
		else if( m_info.WasInvited )
		{
			SetState( State.InvitationSent );
		}
		else
		{
			SetState( State.SendInvitation );
		}
	}

	public void SetComponent ( FriendListComponent p_component )
	{
		m_component = p_component;
	}

	internal void DisableInviteButton (bool p_value)
	{
		m_btnInvite.DisableButton( p_value );
	}
}
