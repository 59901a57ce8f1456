/*
 * Keeps a grid of friend rows keyed by each friend's key string, cloning a hidden template row for
 * each new key and sending invite and message clicks from rows on to the modal view. AddFriend
 * either updates an existing row or creates one, and an Offline status removes and destroys the
 * row instead. The "no friends" placeholder shows whenever the dictionary is empty, unless
 * SetUnavailable has set the disabled flag, which switches to the unavailable panel. Clear runs
 * Start first if needed so the dictionary exists before it is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendListComponent : MonoBehaviour
{
	[SerializeField]
	private UIGrid				m_grid				= null;
	[SerializeField]
	private FriendListComponentItem	m_reference				= null;
	[SerializeField]
	private InviteFriendsModal	m_view				= null;
	[SerializeField]
	private GameObject			m_goNoFriends			= null;
	[SerializeField]
	private GameObject			m_goUnavailable			= null;

	/// <summary>
	/// Created in Start; AddFriend and SetFriendInvited expect Start to have run, while
	/// DisableInviteButtons checks for null itself.
	/// </summary>
	private Dictionary<string,FriendListComponentItem> m_dictionary		= null;
	private bool				m_started			= false;
	private bool				m_pwfDisabled			= false;

#region MonoBehaviour

	private void Start()
	{
		// Guard needed because Clear can call Start before Unity does; a second run would replace
		// the dictionary and lose the tracked rows.
		if( m_started ) return;
		m_reference.gameObject.SetActive( false );
		m_goUnavailable.SetActive( false );
		m_goNoFriends.SetActive( !m_pwfDisabled );
		m_dictionary = new Dictionary<string,FriendListComponentItem>();
		m_started = true;
	}
#endregion

	public void AddFriend( InviteFriendsModalController.FriendInfo p_info )
	{
		// An Offline friend with no row still gets a row created here, which SetInfo then removes
		// and destroys straight away.
		SetInfo(	m_dictionary.ContainsKey( p_info.Gukey ) ? m_dictionary[p_info.Gukey] : CreateItem( p_info.Gukey ), p_info );
	}

	private FriendListComponentItem CreateItem( string p_key )
	{
		var item = GameObject.Instantiate( m_reference ) as FriendListComponentItem;
		item.transform.parent = m_grid.transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localRotation = Quaternion.identity;
		item.transform.localScale = Vector3.one;
		item.gameObject.SetActive( true );
		m_grid.repositionNow = true;
		m_dictionary.Add( p_key, item );
		m_goNoFriends.gameObject.SetActive( false );
		item.SetComponent( this );
		return item;
	}

	private void SetInfo( FriendListComponentItem p_item, InviteFriendsModalController.FriendInfo p_info )
	{
		if( p_info.Status == PlayerStatus.Status.Offline )
		{
			// Removing before the count check lets the placeholder reappear when this was the last
			// row.
			m_dictionary.Remove( p_info.Gukey );
			if( m_dictionary.Count == 0 )
			{
				m_goNoFriends.gameObject.SetActive( !m_pwfDisabled );
			}
			GameObject.Destroy( p_item.gameObject );
			m_grid.repositionNow = true;
		}
		else
		{
			p_item.SetInfo( p_info );
		}
	}

	public void Clear()
	{
		if( !m_started )
		{
			Start();
		}
		foreach( var pair in m_dictionary.Values )
		{
			GameObject.Destroy( pair.gameObject );
		}
		m_dictionary.Clear();
		m_goNoFriends.gameObject.SetActive( !m_pwfDisabled );
	}

	public void Invite( string p_gukey )
	{
		m_view.Invite( p_gukey );
	}

	public void SetFriendInvited( string p_gukey )
	{
		if( !m_dictionary.ContainsKey( p_gukey ) )
		{
			return;
		}
		m_dictionary[p_gukey].SetState( FriendListComponentItem.State.MessageSent );
	}

	internal void Message( string p_gukey )
	{
		m_view.Message( p_gukey );
	}

	internal void DisableInviteButtons( bool p_value )
	{
		if( m_dictionary == null )
		{
			return;
		}

		foreach (var item in m_dictionary.Values) {
			item.DisableInviteButton( p_value );
		}
	}

	internal void SetUnavailable ()
	{
		m_pwfDisabled = true;
		m_goNoFriends.gameObject.SetActive( !m_pwfDisabled );
		m_goUnavailable.gameObject.SetActive( m_pwfDisabled );
	}
}
