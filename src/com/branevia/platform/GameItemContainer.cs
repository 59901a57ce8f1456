/*
 * Holds the game items by ItemId in one shared instance, created on first access unless the setter
 * replaces it. Synchronize applies the server's updated and removed items through AddGameItem and
 * RemoveGameItemById, then has UserProfile refresh its game item references, so those references
 * are rebuilt after every sync.
 */
namespace com.branevia.platform 
{
	using com.branevia.ballistic.model.item.game;
	using com.branevia.platform.model.response;
	using System.Collections.Generic;
	using UnityEngine;
	using System.Linq;

	public class GameItemContainer 
	{
        private Dictionary<string, GameItem> GameItems;
        
        private static GameItemContainer m_Instance = null;

        public GameItemContainer()
        {
			this.ResetContainer();
        }

        public static GameItemContainer Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new GameItemContainer();
                }
                return m_Instance;
            }
            set
            {
                m_Instance = value;
            }
        }

        /// <summary>
        /// Empties the current dictionary and swaps in a new one; when called from the constructor,
        /// the old one is still null.
        /// </summary>
        public void ResetContainer()
        {
			if (this.GameItems != null)
			{
				this.GameItems.Clear();
			}
            this.GameItems = new Dictionary<string, GameItem>();
        }

        /// <summary>
        /// Silently skips a null item and logs an error for a null ItemId; otherwise the indexer
        /// adds or replaces, so a duplicate id keeps the last item.
        /// </summary>
        public void AddGameItem(GameItem item)
        {
            if (item == null)
            {
                return;
            }
            if (item.ItemId == null)
            {
                Debug.LogError("GameItemContainer::AddGameItem Following GameItem.ItemID is null: " + item);
                return;
            }
            this.GameItems[item.ItemId] = item;
        }

        public void RemoveGameItemById(string p_itemId)
        {
            if (p_itemId == null)
            {
                return;
            }
            this.GameItems.Remove(p_itemId);
        }

        public GameItem GetGameItem(string itemId)
        {
			if (string.IsNullOrEmpty(itemId))
			{
				return null;
			}

            if (this.GameItems.ContainsKey(itemId))
            {
                return this.GameItems[itemId];
            }

            return null;
        }

		/// <summary>
		/// Linear scan that returns the first item whose name equals itemName; a null itemName
		/// never matches, and with duplicate names the one returned depends on dictionary order.
		/// </summary>
		public GameItem GetGameItemByName(string itemName)
		{
			foreach (KeyValuePair<string, GameItem> pair in this.GameItems)
			{
				if (!string.IsNullOrEmpty(pair.Value.ItemName) && pair.Value.ItemName.Equals(itemName))
				{
					return pair.Value;
				}
			}

			return null;
		}
        
        /// <summary>
        /// Returns a new list of the items that are T or derive from it.
        /// </summary>
        public List<T> GetItemsOfType<T>() where T : GameItem
        {
            return this.GameItems.Values.OfType<T>().ToList<T>();
        }

        public void Synchronize(GameItemSyncResponse response)
        {
            if (response.UpdatedItems != null)
            {
                foreach (GameItem gameItem in response.UpdatedItems)
                {
                    this.AddGameItem(gameItem);
                }
            }
            if (response.RemovedItems != null)
            {
                foreach (string itemId in response.RemovedItems)
                {
                    this.RemoveGameItemById(itemId);
                }
            }
			// Runs after both updates and removals, so the profile sees the final set.
			UserProfile.Instance.SetGameItemReferences();
        }
    }
}
