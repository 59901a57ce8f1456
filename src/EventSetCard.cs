/*
 * Shows one collectible item as a card. SetItem marks it collected or not and picks the icon,
 * title, hero list, stars and quality background by the item's type: Weapon, VanityItem, or any
 * other GameItem. Hovering shows a game item tooltip and an info object. Leaving hides the tooltip
 * at once but hides the info only after a short delay, which a new hover cancels. Disabling the
 * card runs the same hover-off path.
 */
using Branevia.Ballistic.Presentation.Tools;
using Branevia.Ballistic.Presentation.View;
using Branevia.Ballistic.Utils.Localization;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using System.Collections;
using UnityEngine;

public class EventSetCard : MonoBehaviour
{
    #region Inspector inserted

    [SerializeField]
    private UILabel m_lblTitle;
    [SerializeField]
    private UILabel m_lblClasses;
    [SerializeField]
    private DynamicIconComponent m_weaponIcon;
    [SerializeField]
    private DynamicIconComponent m_vanityIcon;
    [SerializeField]
    private UISprite m_sprBackground;
    [SerializeField]
    private GameObject m_goCollected;
    [SerializeField]
    private GameObject m_goUncollected;
    [SerializeField]
    private GameObject m_goInfo;

    [SerializeField]
    private Transform m_boundsDefiner;

    [SerializeField]
    private TierStarComponent m_stars;

    #endregion

    private bool m_hoverOff = false;

    private GameItem m_gameItem;
    #region Public methods
    public void SetItem(GameItem p_item, bool p_hasIt)
    {
        // The uncollected marker is optional.
        m_goCollected.SetActive(p_hasIt);
        if (m_goUncollected != null)
            m_goUncollected.SetActive(!p_hasIt);

        // Both icons are hidden first so that only the chosen branch turns one back on.
        m_vanityIcon.gameObject.SetActive(false);
        m_weaponIcon.gameObject.SetActive(false);

        m_gameItem = p_item;
        // Anything that is neither a Weapon nor a VanityItem takes the generic branch, which also
        // hides the stars.
        if (p_item is Weapon)
            SetWeaponItem(p_item as Weapon);
        else if (p_item is VanityItem)
            SetVanityItem(p_item as VanityItem);
        else
        {
            SetGameItem(p_item);
            m_stars.gameObject.SetActive(false);
        }           
    }

    public GameItem GetItem()
    {
        return m_gameItem;
    }

    private void SetVanityItem(VanityItem p_item)
    {
        m_lblTitle.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_item.ItemName)).ToUpper();
        m_lblClasses.text = NGUILocalization.Localize("all_classes");

        m_vanityIcon.gameObject.SetActive(true);
        m_vanityIcon.SetVanityTexture(string.Format("big_{0}", p_item.ItemName));

        SetQuality(p_item.Quality);
    }

    private void SetGameItem(GameItem p_item)
    {
        m_lblTitle.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_item.ItemName)).ToUpper();
        // Generic items hide the hero list label.
        m_lblClasses.gameObject.SetActive(false);

        m_vanityIcon.gameObject.SetActive(true);
        m_vanityIcon.SetVanityTexture(string.Format("big_{0}", p_item.ItemName));

        SetQuality(p_item.Quality);
    }

    private void SetWeaponItem(Weapon p_weapon)
    {
        m_stars.gameObject.SetActive(true);
        m_lblTitle.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_weapon.ItemName)).ToUpper();
        m_lblClasses.text = LocalizationFacade.GetLocalizedHeroListForWeapon(p_weapon, true);

        m_weaponIcon.gameObject.SetActive(true);
        m_weaponIcon.SetWeaponTexture(p_weapon.ItemModel, p_weapon.SkinName);

        SetQuality(p_weapon.Quality);
    }

    private void SetQuality(ItemQuality p_quality)
    {
        // The background sprite follows the quality's lower-case name, so a quality X gives
        // shop_weapon_slot_x.
        var _spriteName = string.Format("shop_weapon_slot_{0}", p_quality.ToString().ToLower());        
        m_lblTitle.color = ColorMapper.Instance.GetItemColor(p_quality).QualityColor;
        m_sprBackground.spriteName = _spriteName;
        m_stars.SetQuality(p_quality);
    }
    #endregion

    protected virtual void OnDisable()
    {
        // Hovering off on disable hides a tooltip the card may still own.
        OnHover(false);
    }

    void OnHover(bool p_isOver)
    {
        // No UI work is done without a live application instance.
        if (!QCApplication.IsValidInstance)
            return;

        if (p_isOver)
        {
            var _content = new GameItemTooltipContent(m_gameItem);
            QCApplication.Instance.UI.Modal.Tooltip.ShowTooltip(_content, gameObject, m_boundsDefiner);
        }
        else if (QCApplication.Instance.UI.Modal.Tooltip != null)
            QCApplication.Instance.UI.Modal.Tooltip.Hide();
        
        ToggleInfo(p_isOver);
    }

    /// <summary>
    /// Subclasses can override when the info toggle runs; by default, it needs an info object.
    /// </summary>
    protected virtual bool CheckInfoToggleCondition()
    {
        return m_goInfo != null;
    }

    private void ToggleInfo(bool p_isOver)
    {
        if (!CheckInfoToggleCondition())
            return;

        // Stopping coroutines cancels a pending delayed hide, and m_hoverOff is reset. A quick
        // out-and-in within 0.1 s therefore keeps the info visible instead of flickering.
        StopAllCoroutines();
        if(p_isOver)
        {
            m_hoverOff = false;
            m_goInfo.SetActive(true);            
        }
        else if (gameObject.activeInHierarchy)
        {
            m_hoverOff = true;
            StartCoroutine(FlickerPreventionRoutine());            
        }
        else
        {
            // A card disabled (OnDisable) can start no coroutine: its info hides at once.
            m_goInfo.SetActive(false);
        }
    }

    private IEnumerator FlickerPreventionRoutine()
    {
        // The flag is checked again after the wait, since a new hover may have cleared it.
        yield return new WaitForSeconds(0.1f);
        if(m_hoverOff)
            m_goInfo.SetActive(false);
    }
}
