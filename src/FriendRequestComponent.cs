/*
 * Row for one incoming friend request: SetUser stores the gukey and hands it to the icon, SetName
 * fills the localized invitation text, and Accept or Decline pass the stored gukey with true or
 * false to the NewsScreenView given by SetView, doing nothing if none was set.
 */
using UnityEngine;

public class FriendRequestComponent : MonoBehaviour
{
    private NewsScreenView m_view;
    private string m_gukey;
    [SerializeField]
    private UITexture m_texture;
    [SerializeField]
    private FriendIconComponent m_icon;
    [SerializeField]
    private UILabel m_label;
	public UISprite DivisionBar;
    
	public void SetView(NewsScreenView p_view)
	{
		m_view = p_view;
	}
	
	public void SetUser(string p_gukey)
	{
		this.m_gukey = p_gukey;
		this.m_icon.SetGukey(p_gukey);
	}
	
	public void SetName(string p_nickname)
	{
		m_label.text = string.Format(NGUILocalization.Localize("friend_invitation"), p_nickname);
	}
    
	private void Accept()
	{
		if(m_view != null)
		{
			m_view.FriendRequest(m_gukey, true);
		}
	}
	
	private void Decline()
	{
		if(m_view != null)
		{
			m_view.FriendRequest(m_gukey, false);
		}
	}
	
}
