/*
 * Fills a purchase-modal panel for a Boost item, setting a localized title and description from
 * keys built on the item name and a shop icon sprite built on the item model.
 */
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.boost;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal
{
    public class UnifiedBuyBoostComponent : UnifiedBuyItemComponent
    {
        [SerializeField]
        private UISprite m_boostSprite;

        public override void Setup(GameItem p_item, string p_heroKey, int p_count = 0)
        {
            // Other item types return before base Setup, so the holder keeps whatever active state
            // it had.
            if (!(p_item is Boost))
            {
                Debug.LogError("UnifiedBuyBoostComponent::Setup GameItem receive3d is not a Boost.");
                return;
            }

            base.Setup(p_item);
            m_titleLabel.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_item.ItemName));
            m_descriptionLabel.text = NGUILocalization.Localize(string.Format("item_{0}_description", p_item.ItemName));
            m_boostSprite.spriteName = string.Format("{0}_shop", p_item.ItemModel);
            m_boostSprite.MakePixelPerfect();
            m_boostSprite.MarkAsChanged();
        }
    }
}
