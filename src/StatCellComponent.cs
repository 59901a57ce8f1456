/*
 * One row of a stat table, showing a small icon, a localized name and an integer value for a
 * StatComponent.StatType.
 */
using UnityEngine;

public class StatCellComponent : MonoBehaviour 
{
  [SerializeField] private UISprite m_icon = null;
  [SerializeField] private UILabel m_statNameLabel = null;
  [SerializeField] private UILabel m_statValueLabel = null;
  [SerializeField] private GameObject m_cellBg = null;

  public void SetInfo(StatComponent.StatType p_stat, int p_statValue)
  {
    // The lowercased enum name keys both lookups. Headshot gives "career_headshot" for the text
    // and "stats_small_headshot" for the sprite.
    string statName = p_stat.ToString().ToLower();
    m_statNameLabel.text = NGUILocalization.Localize("career_" + statName);
    m_statValueLabel.text = p_statValue.ToString();
    SetIcon("stats_small_" + statName);
  }

  private void SetIcon (string p_spriteName)
  {
    m_icon.spriteName = p_spriteName;
    // Resizes the sprite to its native pixel size.
    m_icon.MakePixelPerfect();
  }

  public void ActivateBG(bool p_active)
  {
    m_cellBg.SetActive(p_active);
  }
}
