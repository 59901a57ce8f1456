/*
 * Shows the player's name, rating, league name and logo, and a sub-league progress slider with a
 * percentage label. SetLeague and SetSubLeague each store their half of the state and then redraw
 * everything from all stored fields. Either may be called first; the other half keeps its last or
 * default values.
 */
using UnityEngine;
using com.branevia.ballistic.model.settings;

public class PlayerInformationScreenView : BallisticScreen 
{
    protected PlayerInformationScreenController m_controller
    {
        get
        {
            return base.m_controller as PlayerInformationScreenController;
        }
    }
    [SerializeField]
    UILabel PlayerNameLabel;

    [SerializeField]
    UILabel PlayerLeagueNameLabel;

    [SerializeField]
    UISprite PlayerLeagueLogoSprite;

    [SerializeField]
    UILabel PlayerRatingLabel;

    [SerializeField]
    Color m_activeStarColor;

    [SerializeField]
    Color m_unactiveStarColor;

    [SerializeField]
    UISlider m_ratingProgressSlider;

    [SerializeField]
    UILabel m_ratingProgressLabel;

    [SerializeField]
    GameObject m_callInMyStats;

    int m_currentLeague;

    int m_currentSubLeague;

    bool m_isMaxLeague;

    int m_maxSubLeagues;

    protected override void Awake()
    {
        base.Awake();
    }

    void UpdateLeagueAndSubleague()
    {
        // Negative league numbers are drawn as league 0 for both the name key and the logo sprite.
        PlayerLeagueNameLabel.text = NGUILocalization.Localize("league_name_"+(m_currentLeague<0?0:m_currentLeague));
        PlayerLeagueLogoSprite.spriteName = "league_" + (m_currentLeague < 0?0:m_currentLeague);
        PlayerLeagueLogoSprite.MakePixelPerfect();
        PlayerLeagueLogoSprite.MarkAsChanged();

        // Progress is the sub-league divided by the sub-league count, plus one below the top
        // league. For example, sub-league 2 of 4 gives 2/5 = 40% normally and 2/4 = 50% in the max
        // league.
        float totalPoints = m_maxSubLeagues;
        if (!m_isMaxLeague)
            totalPoints += 1;

        float percentage = m_currentSubLeague/totalPoints;

        m_ratingProgressSlider.sliderValue = percentage;
        
        m_ratingProgressLabel.text = string.Format("{0}%", Mathf.RoundToInt(percentage*100));
    }

    public virtual void SetLeague(int p_league,bool p_isMaxLeague)
    {
        m_currentLeague = p_league;
        m_isMaxLeague = p_isMaxLeague;
        UpdateLeagueAndSubleague();

    }

    public virtual void SetSubLeague(int p_subLeague, int p_maxSubLeagues)
    {
        m_currentSubLeague = p_subLeague;
        m_maxSubLeagues = p_maxSubLeagues;
        UpdateLeagueAndSubleague();

    }

    public void SetRating( int p_rating)
    {
        PlayerRatingLabel.text = p_rating.ToString();
    }
    public void OnStatsClick()
    {
        m_callInMyStats.SendMessage("OnClick");
    }

    public void SetNickname(string p_nickname,bool p_isNewPlayer = false)
    {
        // New players get a localized placeholder instead of the given nickname.
        if(p_isNewPlayer)
        {
            PlayerNameLabel.text = NGUILocalization.Localize("player_stats_new_player");
        }
        else
        {
            PlayerNameLabel.text = p_nickname;
        }
    }
}
