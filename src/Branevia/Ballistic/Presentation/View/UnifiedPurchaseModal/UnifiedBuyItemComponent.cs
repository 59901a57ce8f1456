/*
 * Base for the purchase-modal item panels: subclasses override Setup to fill their own widgets and
 * call this Setup to turn the shared holder on.
 */
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.settings.pricemodel;
using System;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal
{
    public class UnifiedBuyItemComponent : MonoBehaviour
    {
        /// <summary>
        /// Public, inspector-settable PurchaseType tag for this panel.
        /// </summary>
        public PurchaseType Type;

        #region members

        [SerializeField]
        protected GameObject m_holder;

        [SerializeField]
        protected UILabel m_titleLabel;

        [SerializeField]
        protected UILabel m_descriptionLabel;

        #endregion

        #region methods
                                
        /// <summary>
        /// Toggles the panel through its holder object, not this component's own GameObject.
        /// </summary>
        public virtual void Activate(bool p_active)
        {
            m_holder.SetActive(p_active);
        }

        public virtual void Setup(GameItem p_item, string p_heroKey = null, int p_count = 0)
        {
            Activate(true);
        }

        #endregion
    }
}
