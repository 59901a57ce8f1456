/*
 * Displays one lockbox prize from a LockboxPrizeInfo using three holders assigned in the
 * inspector. SetupRare fills the rare holder; Setup fills either the weapon holder or the common
 * holder and enables only that one. Both methods read IsWeapon before GetPrizeInfo, so any weapon
 * found by PrizeName is already stored on the info when the text is built. Colours come from the
 * quality through ColorMapper, and weapon icons load from a path built from the weapon's model and
 * skin.
 */
using System;
using UnityEngine;
using Branevia.Ballistic.Presentation.Tools;
using Branevia.Ballistic.Presentation.View;
using com.branevia.platform;

public class LockboxPrizeComponent : MonoBehaviour
{

    [SerializeField]
    private GenericPrizeHolder m_commonPrize;
    [SerializeField]
    private GenericPrizeHolder m_weaponPrize;
    [SerializeField]
    private RarePrizeHolder m_rarePrize;

    public void SetupRare(LockboxPrizeInfo p_info)
    {
        // The foreground and background both take the quality colour.
        Color fgColor = ColorMapper.Instance.GetItemColor(p_info.Quality).QualityColor;
        Color bgColor = ColorMapper.Instance.GetItemColor(p_info.Quality).QualityColor;

        if (p_info.IsWeapon)
        {
            com.branevia.ballistic.model.item.game.GameItem weapon = p_info.Item;
            if (weapon == null )
            {
                //we haven't foundthe weapon, fallback
                weapon = GameItemContainer.Instance.GetGameItemByName(p_info.PrizeName) as com.branevia.ballistic.model.item.game.weapon.Weapon;
            }

            if (weapon == null)
            {
                Debug.LogError("LockboxPrizeComponent::SetupRare Couldn't fetch weapon by name: " + p_info.PrizeName);
                return;
            }
            string iconUrl = "weapon_icons_small/weapon_icon_" + weapon.ItemModel + "_" + ((com.branevia.ballistic.model.item.game.weapon.Weapon)weapon).SkinName;
            m_rarePrize.Setup(p_info.GetPrizeInfo(), fgColor, bgColor, true, iconUrl);
        }
        else
        {
            m_rarePrize.Setup(p_info.GetPrizeInfo(), fgColor, bgColor, false, string.Empty);
            // Runs after Setup, so for non-weapons the generic foreground image stays visible only
            // for weapon-set prizes, even though Setup activated its parent.
            m_rarePrize.GenericFG.gameObject.SetActive(p_info.PrizeType == com.branevia.ballistic.model.item.game.lockbox.LockboxPrizeType.WeaponSet);
        }
    }

    public void Setup(LockboxPrizeInfo p_info)
    {
        Color fgColor = ColorMapper.Instance.GetItemColor(p_info.Quality).QualityColor;
        Color bgColor = ColorMapper.Instance.GetItemColor(p_info.Quality).QualityColor;

        if (p_info.IsWeapon)
        {
            // The direct cast holds because IsWeapon is true only when Item is exactly a Weapon.
            com.branevia.ballistic.model.item.game.weapon.Weapon weapon = (com.branevia.ballistic.model.item.game.weapon.Weapon)p_info.Item;
            string iconUrl = "weapon_icons_small/weapon_icon_" + weapon.ItemModel + "_" + weapon.SkinName;
            m_weaponPrize.Setup(p_info.GetPrizeInfo(), fgColor, bgColor, true, iconUrl);
        }
        else
        {
            m_commonPrize.Setup(p_info.GetPrizeInfo(), fgColor, bgColor, false, string.Empty);
        }
        // Exactly one of the two holders is left active; the other keeps whatever it last showed.
        m_weaponPrize.Enable(p_info.IsWeapon);
        m_commonPrize.Enable(!p_info.IsWeapon);
    }

    [System.Serializable]
    public class GenericPrizeHolder
    {
        public GameObject Container;
        public UILabel ItemName;
        public UISprite ItemSprite;
        public UISprite BoxEdge;
        public DynamicIconComponent DynamicIcon;

        /// <summary>
        /// Only ItemName is required. The sprite, edge and dynamic icon are optional, and the
        /// texture is loaded only for a specific prize.
        /// </summary>
        public void Setup(string p_itemName, Color p_itemColor, Color p_bgColor, bool p_isSpecific = false, string p_texUrl = "")
        {
            ItemName.text = p_itemName;
            ItemName.color = p_itemColor;

            if (ItemSprite != null)
            {
                ItemSprite.color = p_itemColor;
            }

            if (BoxEdge != null)
            {
                BoxEdge.color = p_bgColor;
            }

            if (p_isSpecific && DynamicIcon != null)
            {
                DynamicIcon.SetTexture(p_texUrl);
            }
        }

        public void Enable(bool p_enabled)
        {
            Container.SetActive(p_enabled);
        }
    }

    [System.Serializable]
    public class RarePrizeHolder
    {
        public UITexture GenericFG;
        public UISprite GenericQuestionMark;
        public UISprite Border;
        public UILabel ItemName;
        public DynamicIconComponent DynamicIcon;

        public void Setup(string p_itemName, Color p_fgColor, Color p_bgColor, bool p_isSpecific = false, string p_texUrl = "")
        {
            // Switches between the generic art, held under GenericFG's parent, and the dynamic
            // icon. Every field of this holder must be assigned. GenericFG and Border take the
            // background colour; the question mark and the name take the foreground colour.
            GenericFG.transform.parent.gameObject.SetActive(!p_isSpecific);
            DynamicIcon.gameObject.SetActive(p_isSpecific);
            ItemName.text = p_itemName;
            GenericFG.color = p_bgColor;
            GenericQuestionMark.color = p_fgColor;
            ItemName.color = p_fgColor;
            Border.color = p_bgColor;
            if (p_isSpecific)
            {
                DynamicIcon.SetTexture(p_texUrl);
            }
        }
    }
}
