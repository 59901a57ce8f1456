/*
 * Fills a purchase-modal panel for a Hero, using the hero's unique identifier in lower case both
 * inside the localized title key and as the sprite name.
 */
using System;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal
{
    public class UnifiedBuyHeroComponent : UnifiedBuyItemComponent
    {
        [SerializeField]
        private UISprite m_heroSprite;

        public override void Setup(com.branevia.ballistic.model.item.game.GameItem p_item, string p_heroKey, int p_count = 0)
        {
            // Any other item type is logged and skipped before base Setup can activate the panel.
            if (!(p_item is com.branevia.ballistic.model.item.game.hero.Hero))
            {
                Debug.LogError("UnifiedBuyHeroComponent::Setup GameItem receive3d is not a Hero.");
                return;
            }

            base.Setup(p_item);

            string heroName = ((com.branevia.ballistic.model.item.game.hero.Hero)p_item).UniqueIdentifier.ToString().ToLower();

            m_titleLabel.text = NGUILocalization.Localize("item_" + heroName + "_name");
            m_heroSprite.spriteName = heroName;
        }
    }
}
