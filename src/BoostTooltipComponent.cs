/*
 * Fills a boost tooltip with the boost's localized name and description, shows the lock marker
 * only when told the boost is locked, and always writes the unlock text with the given required
 * level.
 */
using com.branevia.ballistic.model.item.game.boost;
using UnityEngine;

public class BoostTooltipComponent : TooltipComponent
{
    [SerializeField]
    private UILabel m_lblName;
    [SerializeField]
    private UILabel m_lblDescription;
    [SerializeField]
    private GameObject m_goLock;
    [SerializeField]
    private UILabel m_lblLock;

    public void SetupContent(Boost p_item, bool p_isLocked, int p_requiredLevel)
    {
        m_lblName.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_item.ItemName));
        m_lblDescription.text = NGUILocalization.Localize(string.Format("item_{0}_description", p_item.ItemName));
        m_goLock.SetActive(p_isLocked);
        // Set even when the boost is unlocked, so the label is already correct if the lock marker
        // is shown later.
        m_lblLock.text = string.Format(NGUILocalization.Localize("specials_unlock_at_level"), p_requiredLevel);
    }
}
