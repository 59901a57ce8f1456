/*
 * Fills a purchase-modal panel for a WeaponShopGate item: title from the facade's localized item
 * name, description from the item name plus _description, and text tint and background sprite
 * chosen by item quality.
 */
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.levelgate;
using System;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal
{
    public class UnifiedBuyWeaponLevelGateComponent : UnifiedBuyItemComponent
    {
        [SerializeField]
        private UISprite m_background;

        public override void Setup(GameItem p_item, string p_heroKey, int p_count = 0)
        {
            if (!(p_item is WeaponShopGate))
            {
                Debug.LogError("UnifiedBuyWeaponComponent::Setup GameItem receive3d is not a WeaponShopGate.");
                return;
            }

            base.Setup(p_item);

            SetQuality(p_item.Quality);
            m_titleLabel.text = Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedGameItemName(p_item);
            m_descriptionLabel.text = NGUILocalization.Localize(p_item.ItemName + "_description");
        }

        public void SetQuality(ItemQuality p_quality)
        {
            SetColor(Tools.ColorMapper.Instance.GetItemColor(p_quality).QualityColor);
            // The background sprite is shop_weapon_slot_ plus the lower-cased quality enum name,
            // so a quality named Rare would pick shop_weapon_slot_rare.
            m_background.spriteName = string.Format("shop_weapon_slot_{0}", p_quality.ToString().ToLower());
            // MakePixelPerfect after the sprite swap resizes the widget to the new sprite's native
            // size.
            m_background.MarkAsChanged();
            m_background.MakePixelPerfect();
        }

        public void SetColor(Color p_color)
        {
            m_titleLabel.color = p_color;
            m_descriptionLabel.color = p_color;
        }
    }
}
