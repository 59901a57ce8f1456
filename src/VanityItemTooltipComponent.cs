/*
 * Fills a vanity item tooltip with its localized name, the body location and a fixed all-classes
 * label.
 */
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

public class VanityItemTooltipComponent : TooltipComponent
{
    [SerializeField]
    private UILabel m_lblName;
    [SerializeField]
    private UILabel m_lblBodypart;
    [SerializeField]
    private UILabel m_lblClass;

    public void SetupContent(VanityItem p_item)
    {
        m_lblName.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_item.ItemName));
        m_lblClass.text = NGUILocalization.Localize("all_classes");
        // The location enum's name is used directly as the localization key.
        m_lblBodypart.text = NGUILocalization.Localize(p_item.Location.ToString());
    }
}
