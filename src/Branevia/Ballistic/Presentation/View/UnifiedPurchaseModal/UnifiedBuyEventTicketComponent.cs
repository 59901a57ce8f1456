/*
 * Shows a ticket purchase panel: after base Setup activates it, the icon texture path is built
 * from the current season event name, so an event named X gives lockbox_prize_textures/X_ticket.
 */
using com.branevia.ballistic.model.item.game;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal
{
    public class UnifiedBuyEventTicketComponent : UnifiedBuyItemComponent
    {
        [SerializeField]
        private DynamicIconComponent m_dynamicIcon;

        public override void Setup(GameItem p_item, string p_heroKey = null, int p_count = 0)
        {
            base.Setup(p_item, p_heroKey, p_count);
            m_dynamicIcon.SetTexture("lockbox_prize_textures/" + SeasonManager.Instance.GetCurrentEventName() + "_ticket");
        }
    }
}
