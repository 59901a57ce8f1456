/*
 * Fills the spawn screen's hero stats panel with the hero's level, its localized upper-case name
 * and its XP progress bar, hidden at max level.
 */
using com.branevia.ballistic.model.item.player;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;

public class SpawnSoldierStatsPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_goMaxLevel;
    [SerializeField]
    private GameObject m_goNonMaxLevel;
    [SerializeField]
    private UISlider m_sldXPBar;
    [SerializeField]
    private UILabel m_lblLevel;
    [SerializeField]
    private UILabel m_lblHeroName;

    public void SetPlayerHero(PlayerHero p_playerHero, bool p_atMaxLevel, float p_progressTowardsNextLevel)
    {
        // The non-max group is always the one shown here, and only the XP slider reacts to
        // p_atMaxLevel.
        m_goMaxLevel.SetActive(false);
        m_goNonMaxLevel.SetActive(true);
        m_sldXPBar.gameObject.SetActive(!p_atMaxLevel);
        // The progress value is written even when the slider is hidden.
        m_sldXPBar.sliderValue = p_progressTowardsNextLevel;
        m_lblLevel.text = NGUILocalization.Localize("level") + " " + p_playerHero.Level;
        // The name key is "item_" plus the base hero's unique identifier in lower case plus
        // "_name". The cast expects the player hero's base item to be a Hero.
        m_lblHeroName.text = NGUILocalization.Localize("item_" + ((Hero)p_playerHero.BaseGameItem).UniqueIdentifier.ToString().ToLower() + "_name").ToUpper();
    }
}
