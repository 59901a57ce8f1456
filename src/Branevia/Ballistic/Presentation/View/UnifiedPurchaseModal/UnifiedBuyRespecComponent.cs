/*
 * Fills a purchase-modal panel for a Respec item with a localized title and description keyed on
 * the item name and a sprite named after the hero key.
 */
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.consumable;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal
{
    public class UnifiedBuyRespecComponent : UnifiedBuyItemComponent
    {
        [SerializeField]
        private UISprite m_boostSprite;

        public override void Setup(GameItem p_item, string p_heroKey, int p_count = 0)
        {
            if (!(p_item is Respec))
            {
                Debug.LogError("UnifiedBuyRespecComponent::Setup GameItem receive3d is not a Respec.");
                return;
            }

            base.Setup(p_item);
            m_titleLabel.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_item.ItemName));
            m_descriptionLabel.text = NGUILocalization.Localize(string.Format("item_{0}_description", p_item.ItemName));
            // The sprite name comes straight from the caller's hero key, so it has to match a
            // sprite in the widget's atlas; MakePixelPerfect then resizes the widget to it.
            m_boostSprite.spriteName = p_heroKey;
            m_boostSprite.MakePixelPerfect();
            m_boostSprite.MarkAsChanged();
        }
    }
}
