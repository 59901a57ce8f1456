/*
 * Fills one weapon entry in the spawn arsenal panel from a weapon model: its icon texture and
 * background by quality, its localized name and category abbreviation, its bound key, and its
 * quality stars. A separate call shows or hides the tier warning marker.
 */
using UnityEngine;
using Branevia.Ballistic.Presentation.View;

/// <summary>
/// A UI element used to display weapons in the spawn Arsenal panel
/// </summary>
public class SpawnArsenalWeaponComponent : MonoBehaviour
{
    [SerializeField]
    private DynamicIconComponent m_component;
    [SerializeField]
    private UILabel m_lblWeaponName;
    [SerializeField]
    private UILabel m_lblWeaponTier;
    [SerializeField]
    private UILabel m_lblKeyBinding;
    [SerializeField]
    private GameObject m_goTierWarning;
    [SerializeField]
    private TierStarComponent m_stars;

    /// <summary>
    /// A null weapon leaves the entry unchanged. Each widget is checked for null, so a prefab may
    /// omit any of them and the rest are still filled.
    /// </summary>
    public void SetWeapon(com.branevia.ballistic.model.item.game.weapon.Weapon p_weapon, KeyCode p_keyBinding = KeyCode.None)
    {
        if (p_weapon != null)
        {
            if (m_component != null)
            {
                m_component.SetWeaponTexture(p_weapon.ItemModel, p_weapon.SkinName);
                m_component.SetBgSprite(p_weapon.Quality, false);
            }
            if (m_lblWeaponName != null)
            {
                // The name key is "item_" plus the weapon's item name plus "_name", and the
                // localized text is shown in upper case.
                m_lblWeaponName.text = NGUILocalization.Localize("item_" + p_weapon.ItemName + "_name").ToUpper();
            }
            if (m_lblWeaponTier != null)
            {
                // The abbreviation key is the category enum's name in lower case plus
                // "_abbreviation".
                m_lblWeaponTier.text = NGUILocalization.Localize(p_weapon.Category.ToString().ToLower() + "_abbreviation").ToUpper();
            }
            if (m_lblKeyBinding != null)
            {
                // KeyCode.None is the default when no binding is passed, and its localized name is
                // shown as is.
                m_lblKeyBinding.text = Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode(p_keyBinding);
            }
            if(m_stars != null)
            {
                m_stars.SetQuality(p_weapon.Quality);
            }
        }
    }

    public void SetTierWarning(bool p_value)
    {
        if(m_goTierWarning != null)
        {
            m_goTierWarning.SetActive(p_value);
        }
    }
}
