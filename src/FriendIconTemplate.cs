/*
 * A friend entry on a chat screen. It shows the friend's icon by gukey and fades an unread marker
 * in or out over the button's duration. On click, it passes its gukey to the ChatScreenView set
 * through View.
 */
using UnityEngine;

public class FriendIconTemplate : MonoBehaviour
{
	[SerializeField]
	private UIButtonMultiTarget m_button;
	[SerializeField]
	private UISprite m_unread;

	private ChatScreenView m_view;
	public ChatScreenView View
	{
	    set
	    {
            m_view = value;
	    }
	}

	[SerializeField]
	private FriendIconComponent m_icon;

	private string m_gukey;

	public void SetFocus()
	{
		// Focusing turns the button's toggle on and fades the unread marker out.
		m_button.ActiveToggle();
		SetRead();
	}

	public void SetUnread()
	{
		Debug.Log("FriendIconTemplate::SetUnread");
		TweenAlpha.Begin(m_unread.gameObject, m_button.duration, 1.0f);
	}

	public void SetRead()
	{
		Debug.Log("FriendIconTemplate::SetUnread");
		TweenAlpha.Begin(m_unread.gameObject, m_button.duration, 0.0f);
	}

	public void SetUser(string p_gukey)
	{
		m_gukey = p_gukey;
		m_icon.SetGukey(p_gukey);
	}

	void OnClick()
	{
        // View must be set before any click.
        m_view.OnTemplateClick(m_gukey);
	}
}
