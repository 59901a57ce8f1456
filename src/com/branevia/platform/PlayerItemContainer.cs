/*
 * Holds the player's items in a lazily created singleton, indexed both by item id and by item
 * type, plus a map from each hero to its loadouts. Synchronize applies a sync response: it adds or
 * updates items, removes deleted ids, then lets every item set its references and rebuilds the
 * hero-to-loadout map. Both indexes are changed together so they hold the same objects, and
 * several queries hand back the stored lists themselves.
 */
using com.branevia.ballistic.model.item.player;
using com.branevia.platform.model.response;
using System.Collections.Generic;
using System.Linq;

namespace com.branevia.platform
{
    
    public class PlayerItemContainer
    {
        /// <summary>
        /// Keyed by ItemId; the per-type lists in Inventory hold the same objects.
        /// </summary>
        private Dictionary<string, PlayerItem> PlayerItems;
        private Dictionary<PlayerItemType, List<PlayerItem>> Inventory;
        private Dictionary<PlayerHero, List<PlayerLoadout>> m_heroLoadouts;

        private static PlayerItemContainer m_Instance;
        public static PlayerItemContainer Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new PlayerItemContainer();
                }
                return m_Instance;
            }
        }

        private PlayerItemContainer()
            {
            PlayerItems = new Dictionary<string, PlayerItem>();
            Inventory = new Dictionary<PlayerItemType, List<PlayerItem>>();

            // The loop casts 0 through count-1 to PlayerItemType, giving each of those values an
            // empty list up front.
            int count = System.Enum.GetNames(typeof(PlayerItemType)).Length;

            for (byte i = 0; i < count; i++)
            {
                Inventory.Add((PlayerItemType)i, new List<PlayerItem>());
            }

            m_heroLoadouts = new Dictionary<PlayerHero, List<PlayerLoadout>>();
        }

        /// <summary>
        /// A known id is updated in place, so the object already in its Inventory list stays
        /// current; a new id is added to both indexes.
        /// </summary>
        private void UpdatePlayerItem(PlayerItem item)
        {
            if (!PlayerItems.ContainsKey(item.ItemId))
            {
                PlayerItems.Add(item.ItemId, item);
                Inventory[item.ItemType].Add(item);
            }
            else
            {
                PlayerItems[item.ItemId].Update(item);
            }
        }

        private void RemoveItemById(string itemId)
        {
            if(PlayerItems.ContainsKey(itemId))
            {
                PlayerItem item = PlayerItems[itemId];
                PlayerItems.Remove(itemId);
                Inventory[item.ItemType].Remove(item);
            }
        }

        private void SetReferences()
        {
            foreach (var keyval in PlayerItems)
            {
                keyval.Value.SetReferences();
            }

            SetHeroToLoadoutReference();
        }

        private void SetHeroToLoadoutReference()
        {
            // Every hero item is cast to PlayerHero, and the map is rebuilt from scratch on each
            // sync.
            List<PlayerItem> heroes = Inventory[PlayerItemType.PlayerHero];

            m_heroLoadouts.Clear();

            for (int i = 0; i < heroes.Count; i ++)
            {
                PlayerHero hero = (PlayerHero)heroes[i];
                m_heroLoadouts.Add(hero, GetHeroLoadouts(hero.ItemId));
            }
        }

        /// <summary>
        /// Updates run before removals, so an id in both lists ends up removed.
        /// </summary>
        public void Synchronize(PlayerItemSyncResponse response)
        {
            if(response.UpdatedItems != null)
            {
                foreach (PlayerItem item in response.UpdatedItems)
                {
                    UpdatePlayerItem(item);
                }
            }

            if (response.RemovedItems != null)
            {
                foreach(string itemId in response.RemovedItems)
                {
                    RemoveItemById(itemId);
                }
            }

            SetReferences();
        }

        public PlayerItem GetPlayerItem(string itemId)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown id.
            return PlayerItems[itemId];
        }

        public List<PlayerLoadout> GetHeroLoadouts(string heroId)
        {
            List<PlayerLoadout> loadouts = new List<PlayerLoadout>();

            for (int i = 0; i < Inventory[PlayerItemType.PlayerLoadout].Count; i++)
            {
                PlayerLoadout lo = (PlayerLoadout)Inventory[PlayerItemType.PlayerLoadout][i];
                if (lo.HeroId == heroId)
                {
                    loadouts.Add(lo);
                }
            }

            // Sorted ascending by LoadoutNumber, so loadouts numbered 2, 0, 1 come back as 0, 1,
            // 2.
            loadouts.Sort(
                       delegate (PlayerLoadout l1, PlayerLoadout l2)
                       {
                           return l1.LoadoutNumber.CompareTo(l2.LoadoutNumber);
                       }
                   );

            return loadouts;
        }

        public Dictionary<PlayerHero, List<PlayerLoadout>> GetHeroesLoadouts()
        {
            return m_heroLoadouts;
        }

        public bool HasItemOfType(string p_gameItemId)
        {
            foreach (KeyValuePair<string, PlayerItem> pair in PlayerItems)
            {
                if (pair.Value.BaseGameItemId.Equals(p_gameItemId))
                {
                    return true;
                }
            }

            return false;
        }

        public List<PlayerItem> GetPlayerItemOfType(PlayerItemType type)
        {
            // Returns the stored list, so changes a caller makes to it change the inventory.
            return Inventory[type];
        }

        public List<T> GetPlayerItemsByType<T>() where T : PlayerItem
        {
            return PlayerItems.Values.OfType<T>().ToList();
        }

        public List<T> GetPlayerItemByTypeId<T>(string p_gameItemId) where T : PlayerItem
        {
            List<T> items = new List<T>();
            foreach (KeyValuePair<string, PlayerItem> pair in PlayerItems)
            {
                if (pair.Value.BaseGameItemId.Equals(p_gameItemId) && pair.Value is T)
                {
                    items.Add(pair.Value as T);
                }
            }

            return items;
        }

        /// <summary>
        /// Counts every item whose BaseGameItemId matches the given id.
        /// </summary>
        public int GetPlayerItemCount(string p_gameItemId)
        {
            List<PlayerItem> items = new List<PlayerItem>();
            foreach (KeyValuePair<string, PlayerItem> pair in PlayerItems)
            {
                if (pair.Value.BaseGameItemId.Equals(p_gameItemId))
                {
                    items.Add(pair.Value);
                }
            }

            return items.Count;
        }
    }
}
