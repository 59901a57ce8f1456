/*
 * Represents one hero-class selection button. It switches between unlocked and locked visuals,
 * shows a tier-lock overlay and an XP-gained badge, and raises onSoldierButtonClick with itself
 * when HandleClick is called. Most visual references may be left unassigned and are then skipped.
 */
using UnityEngine;
using System;
using com.branevia.ballistic.model.item.game.hero;

public class SoldierButton : MonoBehaviour
{
    public HeroClass HeroIdentifier;
    public UIButtonMultiTarget Unlocked;
    public GameObject Locked;
    [SerializeField]
    private GameObject m_lockedByTierContainer;
    [SerializeField]
    private GameObject m_xpGainedContainer;
    [SerializeField]
    private GameObject m_levelUpContainer;
    [SerializeField]
    private UILabel m_lblXPGained;
    private bool m_isAvailable;

    public event Action<SoldierButton> onSoldierButtonClick;

    public bool IsAvailable
    {
        get { return m_isAvailable; }
    }

    public void SetStatus(bool p_enabled, bool p_availableToPlay)
    {
        if (Unlocked != null)
        {
            Unlocked.gameObject.SetActive(p_enabled);
        }
        if (Locked != null)
        {
            Locked.gameObject.SetActive(!p_enabled);
        }
        if (m_lockedByTierContainer != null)
        {
            m_lockedByTierContainer.SetActive(false);
            m_lockedByTierContainer.gameObject.SetActive(!p_availableToPlay);
        }
        // IsAvailable follows p_enabled, not p_availableToPlay; the latter only drives the
        // tier-lock overlay.
        m_isAvailable = p_enabled;
    }

    public void SetXPGained(int p_xp, bool p_leveledUp)
    {
        if (m_xpGainedContainer != null)
        {
            // Zero or negative XP hides the badge. Otherwise the badge shows the localized XP word
            // followed by the amount, such as 120, and shows the level-up marker when p_leveledUp
            // is set.
            if (p_xp <= 0)
            {
                m_xpGainedContainer.SetActive(false);
            }
            else
            {
                m_xpGainedContainer.SetActive(true);
                m_levelUpContainer.SetActive(p_leveledUp);
                m_lblXPGained.text = string.Format("{0} {1}", NGUILocalization.Localize("xp"), p_xp.ToString());
            }
        }
    }

    public void HandleClick()
    {
        if (onSoldierButtonClick != null)
        {
            onSoldierButtonClick(this);
        }
    }
}
