/*
 * Fills a hero class tooltip with the localized class name, a list of the hero's weapon
 * categories, and four stat bars. The stats come from HeroDataFactory, keyed by the hero's unique
 * identifier, and each one drives both a slider and a number label. The hero is kept in a field,
 * but only this method reads it.
 */
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

public class HeroTooltipComponent : TooltipComponent
{
    [SerializeField]
    private UILabel m_classNameLabel;
    [SerializeField]
    private UILabel m_weaponsLabel;

    [SerializeField]
    private UISlider m_healthSlider;
    [SerializeField]
    private UISlider m_armorSlider;
    [SerializeField]
    private UISlider m_mobilitySlider;
    [SerializeField]
    private UISlider m_meleeSlider;

    [SerializeField]
    private UILabel m_healthAmount;
    [SerializeField]
    private UILabel m_armorAmount;
    [SerializeField]
    private UILabel m_mobilityAmount;
    [SerializeField]
    private UILabel m_meleeAmount;

    private Hero m_hero;

    public void SetupContent(Hero p_item)
    {
        m_hero = p_item;

        m_classNameLabel.text = NGUILocalization.Localize(string.Format("item_{0}_name", m_hero.ItemName));

        string str = string.Empty;
        // Builds a comma-separated list. The separator is added only once the string is non-empty,
        // so no leading comma appears even when skipped categories come first.
        for (int i = 0; i < m_hero.AvailableWeaponCategories.Count; i++)
        {
            var category = m_hero.AvailableWeaponCategories[i];
            // Sidearm and Melee are left out of the list, so a hero whose only categories are
            // these gets an empty weapons text after the prefix.
            if (category == com.branevia.ballistic.model.item.game.weapon.WeaponCategory.Sidearm || category == com.branevia.ballistic.model.item.game.weapon.WeaponCategory.Melee)
                continue;

            if (str != string.Empty) str += ", ";
            // The enum name, lowercased, is used directly as the localization key.
            str += NGUILocalization.Localize(category.ToString().ToLower());
        }

        m_weaponsLabel.text = string.Format("{0} {1}", NGUILocalization.Localize("tooltip_weapons_"), str);

        HeroData heroData = HeroDataFactory.Instance.GetHeroData(m_hero.UniqueIdentifier);

        // Clamping keeps the sliders within their 0 to 1 range, and it caps the shown number at
        // 10.
        float value1 = Mathf.Clamp01(heroData.UIHealth);
        float value2 = Mathf.Clamp01(heroData.UIArmor);
        float value3 = Mathf.Clamp01(heroData.UIMobility);
        float value4 = Mathf.Clamp01(heroData.UIMelee);

        m_healthSlider.sliderValue = value1;
        m_armorSlider.sliderValue = value2;
        m_mobilitySlider.sliderValue = value3;
        m_meleeSlider.sliderValue = value4;

        // Shows the stat on a 0 to 10 scale. For example, 0.74 becomes 7.4, which rounds to 7, and
        // a raw 1.3 clamps to 1, giving 10.
        m_healthAmount.text = Mathf.Round(value1 * 10).ToString();
        m_armorAmount.text = Mathf.Round(value2 * 10).ToString();
        m_mobilityAmount.text = Mathf.Round(value3 * 10).ToString();
        m_meleeAmount.text = Mathf.Round(value4 * 10).ToString();
    }
}
