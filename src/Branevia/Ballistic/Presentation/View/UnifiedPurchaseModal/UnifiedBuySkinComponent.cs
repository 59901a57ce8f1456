/*
 * Fills a purchase-modal panel for a HeroSkin: the localized title is keyed on the item name and
 * the sprite is skin_{name}_shop, so a skin named abc picks skin_abc_shop.
 */
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal
{
    public class UnifiedBuySkinComponent : UnifiedBuyItemComponent
    {
        [SerializeField]
        private UISprite m_skinSprite;

        public override void Setup(com.branevia.ballistic.model.item.game.GameItem p_item, string p_heroKey, int p_count = 0)
        {
            // Non-skin items return before base Setup, leaving the panel as it was.
            if (!(p_item is HeroSkin))
            {
                Debug.LogError("UnifiedBuyBoostComponent::Setup GameItem receive3d is not a Boost.");
                return;
            }

            base.Setup(p_item);

            string heroSkinName = p_item.ItemName;
            m_titleLabel.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_item.ItemName));
            m_skinSprite.spriteName = string.Format("skin_{0}_shop", heroSkinName);
        }
    }
}
