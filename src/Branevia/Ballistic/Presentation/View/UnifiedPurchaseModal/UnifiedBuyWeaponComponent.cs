/*
 * Fills a purchase-modal panel for a Weapon: icon texture from model and skin, title from the item
 * name, description from the weapon category, an extra line listing which heroes may use it, and
 * title and description tinted by item quality. SetWeaponTexture and SetQuality are public, so
 * callers can restyle the panel without a full Setup.
 */
using System;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal
{
    public class UnifiedBuyWeaponComponent : UnifiedBuyItemComponent
    {
        [SerializeField]
        private UILabel m_extraDescriptionLabel;

        [SerializeField]
        private DynamicIconComponent m_weaponIcon;

        public override void Setup(com.branevia.ballistic.model.item.game.GameItem p_item, string p_heroKey, int p_count = 0)
        {
            if (!(p_item is com.branevia.ballistic.model.item.game.weapon.Weapon))
            {
                Debug.LogError("UnifiedBuyWeaponComponent::Setup GameItem receive3d is not a Weapon.");
                return;
            }

            base.Setup(p_item);

            SetWeaponTexture(p_item.ItemModel, ((com.branevia.ballistic.model.item.game.weapon.Weapon)p_item).SkinName);
            m_titleLabel.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_item.ItemName));
            // The category enum name, lower-cased, is itself the localization key.
            m_descriptionLabel.text = NGUILocalization.Localize(((com.branevia.ballistic.model.item.game.weapon.Weapon)p_item).Category.ToString().ToLower());

            // Weapons open to every hero get the all_classes_simple text; others get a hero list
            // built by the localization facade.
            if (((com.branevia.ballistic.model.item.game.weapon.Weapon)p_item).IsAvailableForAllHeroes())
            {
                m_extraDescriptionLabel.text = string.Format("{0} {1}", NGUILocalization.Localize("class_specs"), NGUILocalization.Localize("all_classes_simple"));
            }
            else
            {
                m_extraDescriptionLabel.text = string.Format("{0} {1}",NGUILocalization.Localize("class_specs"), Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedHeroListForWeapon((com.branevia.ballistic.model.item.game.weapon.Weapon)p_item, false));
            }

            SetQuality(p_item.Quality);
        }

        public void SetWeaponTexture(string p_weaponName, string p_skin)
        {
            // The path is the small-icon folder plus weapon_icon_{model}_{skin}; model m and skin
            // s give weapon_icons_small/weapon_icon_m_s.
            m_weaponIcon.SetTexture("weapon_icons_small/weapon_icon_" + p_weaponName + "_" + p_skin);
        }

        public void SetQuality(com.branevia.ballistic.model.item.game.ItemQuality p_quality)
        {
            // Text tint and icon background both follow the same quality, so they stay in step.
            SetColor(Tools.ColorMapper.Instance.GetItemColor(p_quality).QualityColor);
            m_weaponIcon.SetBgSprite(p_quality, false);
        }

        public void SetColor(Color p_color)
        {
            m_titleLabel.color = p_color;
            m_descriptionLabel.color = p_color;
        }
    }
}
