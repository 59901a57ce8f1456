/*
 * List entry for a suggested friend. It holds the user's key and the owning view, and forwards
 * clicks and add requests to that view.
 */
using UnityEngine;

public class SuggestedFriendListItemTemplate : MonoBehaviour 
{

	[SerializeField] protected UILabel m_name;
	[SerializeField] private FriendIconComponent m_icon;
  [SerializeField] protected UILabel m_league;
	protected FriendsScreenView m_view;
	protected string m_gukey;

	public void SetView( FriendsScreenView p_view ){
		m_view = p_view;
	}
	
	public void SetName( string p_name ){
		m_name.text = p_name;
	}

  public void SetLeague(int p_league) 
  {
    // League 3 looks up "league_name_3".
    m_league.text = NGUILocalization.Localize("league_name_" + p_league);
  }

	public void SetUser( string p_gukey  ){
		m_gukey = p_gukey;
		// The icon is optional, and the key is stored either way.
		if( m_icon != null )
			m_icon.SetGukey( p_gukey );
			
	}

	protected void OnClick(){
		if( m_view != null ){
			m_view.OnTemplateClick( m_gukey );
		}
	}

	/// <summary>
	/// Unlike OnClick, this does not check m_view for null, so SetView must be called before it
	/// runs.
	/// </summary>
	protected void AddFriend(){
		m_view.AddFriend( m_gukey );
	}
}
