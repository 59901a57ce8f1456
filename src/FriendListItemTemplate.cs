/*
 * Extends the suggested-friend row with a status label; for Offline players it greys out the name,
 * status, league and balloon, turns off the collider and hides the optional scan sprite, while
 * other statuses only set the label text.
 */
using UnityEngine;

public class FriendListItemTemplate : SuggestedFriendListItemTemplate
{
	[SerializeField]
	private UILabel m_status;
	[SerializeField]
	private UISprite m_scan;
	[SerializeField]
	private UISprite m_balloon;
	private Color m_disabledColor = new Color(102 / 255f, 98 / 255f, 87 / 255f);

	public void SetStatus(PlayerStatus.Status p_status)
	{
		m_status.text = NGUILocalization.Localize(p_status.ToString().ToLower());
		switch (p_status)
		{
		case PlayerStatus.Status.Ingame:
		case PlayerStatus.Status.Afk:
		case PlayerStatus.Status.Online:
			break;
		case PlayerStatus.Status.Offline:
			// Turning the collider off stops the row from receiving clicks.
			this.collider.enabled = false;
			this.m_name.color = this.m_disabledColor;
			this.m_status.color = this.m_disabledColor;
			if (m_scan != null)	m_scan.enabled = false;
			this.m_league.color = this.m_disabledColor;
			this.m_balloon.color = this.m_disabledColor;
			break;
		default:
			break;
		}
	}


	private void DeleteFriend()
	{
		m_view.OnDeleteFriend( m_gukey, m_name.text );
	}
}
