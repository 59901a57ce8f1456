using UnityEngine;

/// <summary>
/// SetStat with the specified stat and value on this component.
/// 
/// Updates all children's sprites and labels to match the specified stat.
/// </summary>
public class StatComponent : MonoBehaviour
{
  [SerializeField] private UISprite m_icon = null;
  [SerializeField] private UILabel m_valueLabel = null;
  [SerializeField] private UILabel m_statNameLabel = null;
  
	/// <summary>
	/// Enum names are lowercased into sprite and localization keys, so renaming a value needs
	/// matching assets.
	/// </summary>
	public enum StatType
  {
    None,
    Headshot,
    SaviorKills,
    LongRangeHeadShot,
    KillAssist,
    CriticalAssist,
    DefenseKills,
    DoubleKill,
    TripleKill,
    MultiKill,
    KillStreak5,
    KillStreak10,
    KillStreak25,
  }
  
  public void SetStat(StatType p_stat, float p_val)
  {
    string statName = p_stat.ToString().ToLower();
    // Uses the "stats_big_" sprites, while StatCellComponent uses "stats_small_" ones with the
    // same suffix.
    m_icon.spriteName = "stats_big_" + statName;
    m_icon.MakePixelPerfect();
    m_statNameLabel.text = NGUILocalization.Localize("career_" + statName);
    m_valueLabel.text = p_val.ToString();
  }
}
