/*
 * Shows the party members as rows cloned from a hidden template into a grid, keyed by member key,
 * with a "current / max" capacity label. A refresh works as mark-and-sweep: UncheckList clears
 * every row's Checked flag, AddPartyFriend creates or updates rows and marks them, and ClearExcess
 * destroys the rows left unmarked. Kick, ready and not-ready actions from rows are forwarded to
 * the modal view, and disabling the object clears all rows.
 */
using System.Collections.Generic;
using Branevia.Ballistic.Party;
using UnityEngine;

public class PartyListComponent : MonoBehaviour
{
	[SerializeField]
	private InviteFriendsModal			m_view					= null;
	[SerializeField]
	private UILabel						m_lblPartyCapacity		= null;
	[SerializeField]
	private PartyListComponentItem		m_reference				= null;
	[SerializeField]
	private UIGrid						m_grid					= null;
	[SerializeField]
	private GameObject					m_goNoParty				= null;
	[SerializeField]
	private GameObject					m_goUnavailable			= null;

	bool						m_pwfInactive			= false;
	private Dictionary<string,PartyListComponentItem> _dictionary = null;

	/// <summary>
	/// Created on first read, so this property never returns null.
	/// </summary>
	private Dictionary<string,PartyListComponentItem> m_dictionary
	{
		get
		{
			if( _dictionary == null )
			{
				_dictionary = new Dictionary<string,PartyListComponentItem>();
			}
			return _dictionary;
		}
		set
		{
			_dictionary = value;
		}
	}
	int							m_partyMaxSize			= 0;
	/// <summary>
	/// Derived from the row count, so the label counts every row, including ones ClearExcess has
	/// not yet swept.
	/// </summary>
	int							m_currentPartySize
	{
		get{ return m_dictionary.Count; }
	}

#region MonoBehaviour
	private void Start ()
	{
		m_reference.gameObject.SetActive( false );
	}

	private void OnEnable ()
	{
		SetCapacityLabel();
	}

	private void OnDisable ()
	{
		Clear();
	}
#endregion

	public void SetPartyMaxSize( int p_size )
	{
		m_partyMaxSize = p_size;
	}

	public void SetCapacityLabel()
	{
		// For example, three rows with a maximum of four read "3 / 4".
		m_lblPartyCapacity.text = string.Format("{0} / {1}", m_currentPartySize, m_partyMaxSize);
	}

	public void Clear()
	{
		if( m_dictionary == null )
		{
			return;
		}
		foreach (var pair in m_dictionary)
		{
			// Deactivating first hides the row at once, since Destroy only takes effect at the end
			// of the frame.
			pair.Value.gameObject.SetActive( false );
			GameObject.Destroy( pair.Value.gameObject );
		}
		m_dictionary.Clear();
	}

	public void ClearExcess ()
	{
		// Iterates a copy because removing entries from a dictionary while enumerating it throws.
		var clone = new Dictionary<string, PartyListComponentItem>( m_dictionary );
		foreach (var pair in clone)
		{
			if( !pair.Value.Checked )
			{
				GameObject.Destroy( m_dictionary[pair.Key].gameObject );
				m_dictionary.Remove( pair.Key );
				m_grid.repositionNow = true;
			}
		}
		SetCapacityLabel();
		m_goNoParty.SetActive( m_dictionary.Count <= 0 && !m_pwfInactive );
	}

	public void AddPartyFriend ( string p_gukey, string p_screenName, MemberState p_state, bool p_isMe, bool p_isHost )
	{
		if( m_dictionary == null ) m_dictionary = new Dictionary<string, PartyListComponentItem>();

		PartyListComponentItem item;

		if( m_dictionary.ContainsKey( p_gukey ) )
		{
			item = m_dictionary[p_gukey];
		}
		else
		{
			item = CreateItem();
			m_dictionary.Add( p_gukey, item );
			item.SetGukey( p_gukey );
			item.SetName( p_screenName );
			// The local player's row name starts with "0"; others use the count after insertion,
			// e.g. the third member added becomes "3_" plus the screen name.
			item.name = string.Format("{0}_{1}", p_isMe ? "0" : m_dictionary.Count.ToString(), p_screenName) ;
		}
		// Marking the row keeps it from being destroyed by the next ClearExcess.
		item.Checked = true;
		item.SetState( p_state, p_isMe, p_isHost );
		SetCapacityLabel();
		m_goNoParty.SetActive( _dictionary.Count <= 0 && !m_pwfInactive );
	}

	private PartyListComponentItem CreateItem ()
	{
		var item = GameObject.Instantiate( m_reference ) as PartyListComponentItem;
		item.transform.parent = m_grid.transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localRotation = Quaternion.identity;
		item.transform.localScale = Vector3.one;
		item.SetComponent( this );
		item.gameObject.SetActive( true );
		m_grid.repositionNow = true;
		return item;
	}

	internal void OnKickFriend ( string p_gukey )
	{
		m_view.OnKickFriend( p_gukey );
	}

	internal void SetReady ()
	{
		m_view.OnReadyClick();
	}

	internal void SetNotReady ()
	{
		m_view.OnNotReadyClick();
	}

	internal void SetUnavailable ()
	{
		m_pwfInactive = true;
		m_goNoParty.SetActive( false );
		m_goUnavailable.SetActive( true );
	}

	internal void UncheckList ()
	{
		foreach (var item in m_dictionary)
		{
			item.Value.Checked = false;
		}
	}
}
