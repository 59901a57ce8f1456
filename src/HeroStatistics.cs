/*
 * Extends the base player statistics, read from the same server object, with the current hero id
 * and best weapon id, each null when its key is absent.
 */
using Electrotank.Electroserver5.Api;

public class HeroStatistics : PlayerStatistics
{
    private const string HERO_ID = "h";
    private const string BEST_WEAPON = "w";

    private string m_currentHeroId;
    private string m_bestWeaponId;

    public HeroStatistics(EsObject p_data)
        : base(p_data)
    {
        m_currentHeroId = p_data.getString(HERO_ID, null);
        m_bestWeaponId = p_data.getString(BEST_WEAPON, null);
    }

    public string HeroId { get { return m_currentHeroId; } }
    public string BestWeaponId { get { return m_bestWeaponId; } }
}
