/*
 * One leaderboard row: setters write position, name, league, rating and avatar, hiding the league
 * label or avatar when given nothing. IsMe marks the player's own row by enabling every TweenColor
 * below it, inactive ones included, and showing an optional highlight; it never turns them off
 * again, so a reused row keeps the mark.
 */
using UnityEngine;

public class RatingLeaderboardComponent : MonoBehaviour
{
    [SerializeField]
    private UILabel m_position;

    [SerializeField]
    private UILabel m_name;

    [SerializeField]
    private UITexture m_texture;

    [SerializeField]
    private UILabel m_league;

    [SerializeField]
    private UILabel m_rating;

    [SerializeField]
    private GameObject m_bg;

    [SerializeField]
    private GameObject m_highlight;

    public void SetName(string p_name)
    {
        m_name.text = p_name;
    }

    public void SetLeague(string p_key)
    {
        // A null or empty key hides the label object instead of showing empty text.
        if (string.IsNullOrEmpty(p_key))
        {
            m_league.gameObject.SetActive(false);
        }
        else
        {
            m_league.gameObject.SetActive(true);
            m_league.text = NGUILocalization.Localize(p_key);
        }
    }

    public void SetTexture(Texture p_texture)
    {
        // A null texture hides the avatar widget, so no earlier picture stays visible.
        if (p_texture == null)
        {
            m_texture.gameObject.SetActive(false);
        }
        else
        {
            m_texture.gameObject.SetActive(true);
            m_texture.mainTexture = p_texture;
        }
    }

    public void SetPosition(int p_position)
    {
        m_position.text = p_position.ToString();
    }

    public void SetRating(int p_rating)
    {
        m_rating.text = p_rating.ToString();
    }

    public void IsMe(bool p_isMe)
    {
        if (!p_isMe)
        {
            return;
        }

        TweenColor[] tweens = gameObject.GetComponentsInChildren<TweenColor>(true);

        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i].enabled = true;
        }

        if (m_highlight != null)
        {
            m_highlight.SetActive(true);
        }
    }

    public void BlackenBg(bool p_black)
    {
        m_bg.SetActive(p_black);
    }
}
