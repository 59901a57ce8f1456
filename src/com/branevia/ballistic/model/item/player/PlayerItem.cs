using System;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item;
using com.branevia.platform;

namespace com.branevia.ballistic.model.item.player
{
    /// <summary>
    /// Abstraction of players items that correspond to templates that can be tailored to each player
    /// </summary>
    public class PlayerItem
    {
        /// <summary>
        /// Per-player instance of a game item template.
        /// </summary>
        private string m_itemId;
        private DateTime m_aquisitionDate;
        private string m_baseGameItemId;
        private bool m_purchased;
        private bool m_isOwned;

        private GameItem m_baseGameItem;

        private long m_expireDate;
        private long m_recentlyExpired;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_type">Type of the item</param>
        public PlayerItem(PlayerItemType p_type)
        {
            // The item type is fixed at construction, and each subclass passes its own value.
            ItemType = p_type;
        }

        //ATTRIBUTTES-------------------------

        // Get /Set
        /// <summary>
        /// Type of the PlayerItem
        /// </summary>
        /// <value>The type of the item.</value>
        public PlayerItemType ItemType
        {
            get;
            private set;
        }

        public long ExpireDate {
            get { return m_expireDate; }
            set { m_expireDate = value; }
        }

        /// <summary>
        /// The Id of the item tracked by the player
        /// </summary>
        /// <value>The item identifier.</value>
        public string ItemId
        {
            get { return m_itemId; }
            set { m_itemId = value; }
        }

        /// <summary>
        /// Date on which the item was acquired by the player
        /// </summary>
        /// <value>Acquisition date.</value>
        public DateTime AquisitionDate
        {
            get { return m_aquisitionDate; }
            set { m_aquisitionDate = value; }
        }

        /// <summary>
        /// Id of the Game Item the player is tracking
        /// </summary>
        public string BaseGameItemId
        {
            get
            {
                return m_baseGameItemId;
            }
            // Setting the id also resolves the template from GameItemContainer, so the container
            // must be loaded before this setter runs.
            set
            {
                m_baseGameItemId = value;
                m_baseGameItem = GameItemContainer.Instance.GetGameItem(value);
            }
        }

        public GameItem BaseGameItem
        {
            get
            {
                return m_baseGameItem;
            }
        }

        /// <summary>
        /// Was a purchased item (versus an item obtained through past events)
        /// </summary>
        /// <value><c>true</c> if purchased; otherwise, <c>false</c>.</value>
        public bool Purchased
        {
            get { return m_purchased; }
            set { m_purchased = value; }
        }

        /// <summary>
        /// Whether the player owns this item
        /// </summary>
        /// <value><c>true</c> if owned; otherwise, <c>false</c>.</value>
        public bool IsOwned
        {
            get { return m_isOwned; }
            set { m_isOwned = value; }
        }

        public long RecentlyExpired {
            get { return m_recentlyExpired; }
            set { m_recentlyExpired = value; }
        }


        //QUERIES------------------------
        public bool HasReachedPurchaseLimit(PeriodType p_period, InGameCurrency p_currency)
        {
            return false;
        }

        //SET /UPDATE-----------------------
        public virtual void Update(PlayerItem other)
        {
            if (other == null)
            {
                return;
            }
            m_aquisitionDate = other.m_aquisitionDate;
            m_expireDate = other.m_expireDate;
            m_isOwned = other.m_isOwned;
            m_purchased = other.m_purchased;
            m_recentlyExpired = other.m_recentlyExpired;
        }

        /// <summary>
        /// Overrides resolve id fields to items held in PlayerItemContainer. Call it after all
        /// items are loaded.
        /// </summary>
        public virtual void SetReferences()
        {

        }

        public override string ToString()
        {
            // The placeholders are numbered out of order on purpose to match the argument list.
            // RecentlyExpired is argument 6 and BaseGameItem is argument 7.
            return string.Format("[PlayerItem: ExpireDate={0}, RecentlyExpired={6}, ItemId={1}, AquisitionDate={2}, BaseGameItemId={3}, Purchased={4}, IsOwned={5}, BaseGameItem={7}]", ExpireDate, ItemId, AquisitionDate, BaseGameItemId, Purchased, IsOwned, RecentlyExpired, BaseGameItem);
        }
    }
}
