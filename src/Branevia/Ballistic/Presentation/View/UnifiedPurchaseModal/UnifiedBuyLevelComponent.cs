/*
 * Fills a purchase-modal panel for a LevelUp item with a localized title and description from the
 * item name, a current-level line and a sprite named by the hero key.
 */
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.consumable;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal
{
    public class UnifiedBuyLevelComponent : UnifiedBuyItemComponent
    {
        [SerializeField]
        private UISprite m_boostSprite;

        [SerializeField]
        private UILabel m_currentLevel;

        public override void Setup(GameItem p_item, string p_heroKey, int p_count = 0)
        {
            if (!(p_item is LevelUp))
            {
                Debug.LogError("UnifiedBuyBoostComponent::Setup GameItem receive3d is not a LevelUp.");
                return;
            }

            base.Setup(p_item);
            m_titleLabel.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_item.ItemName));
            m_descriptionLabel.text = NGUILocalization.Localize(string.Format("item_{0}_description", p_item.ItemName));
            // p_count is shown plus one, so a count of 0 reads as level 1 and 4 as level 5; the
            // text is the localized current_level string, a colon and that number.
            m_currentLevel.text = string.Format("{0}: {1}", NGUILocalization.Localize("current_level"), p_count + 1);
            m_boostSprite.spriteName = p_heroKey;
            m_boostSprite.MakePixelPerfect();
            m_boostSprite.MarkAsChanged();
        }
    }
}
