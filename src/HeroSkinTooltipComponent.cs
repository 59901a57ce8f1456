/*
 * Fills a skin tooltip from localization keys built from the skin's item name. The class line
 * joins the localized "class_specs" prefix with the name of the skin's hero, using the lowercased
 * hero identifier as the item key.
 */
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

public class HeroSkinTooltipComponent : TooltipComponent
{
    [SerializeField]
    private UILabel m_lblName;
    [SerializeField]
    private UILabel m_lblClass;
    [SerializeField]
    private UILabel m_buffLabel;

    public void SetupContent(HeroSkin p_item)
    {
        m_lblName.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_item.ItemName));
        // The hero identifier is lowercased so that it fits the "item_<name>_name" key pattern
        // used for item names.
        m_lblClass.text = string.Format("{0} {1}", NGUILocalization.Localize("class_specs"), NGUILocalization.Localize(string.Format("item_{0}_name", p_item.HeroUniqueIdentifier.ToString().ToLower())));
        m_buffLabel.text = NGUILocalization.Localize("item_" + p_item.ItemName + "_bonus");
    }
}
