/*
 * Decides which item sets a loadout fully completes. A loadout, built from game or player data, is
 * reduced to a list of base game item ids. Every set that any of those items belongs to becomes a
 * candidate, using the ItemSets lists filled by the reference setters. For each candidate, the
 * set's member ids and a required count are computed once and cached by the set's ItemId. The
 * equipped ids found in the set are then counted against that requirement. Nothing here clears the
 * caches, so a set's contents are fixed after its first check.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.bundle;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;

namespace Branevia.Ballistic.Business.Item
{
    public class ItemSetFacade
    {
        /// <summary>
        /// Flattens a loadout into base game item ids in the order hero, weapons, then other items;
        /// ids are not deduplicated.
        /// </summary>
        public class PlayerLoadoutDefinition
        {
            public List<string> EquippedItems;

            /// <summary>
            /// Expects at least two main weapon ids and one melee id; extra main or melee ids are
            /// ignored, while every grenade id and every vanity id is added.
            /// </summary>
            public PlayerLoadoutDefinition(GameLoadout p_gameLoadout)
            {
                EquippedItems = new List<string>();
                EquippedItems.Add(p_gameLoadout.heroId);
                EquippedItems.Add(p_gameLoadout.mainWeaponIds[0]);
                EquippedItems.Add(p_gameLoadout.mainWeaponIds[1]);
                EquippedItems.Add(p_gameLoadout.meleeWeaponIds[0]);
                foreach (var s in p_gameLoadout.grenadeIds)
                {
                    EquippedItems.Add(s);
                }
                EquippedItems.AddRange(p_gameLoadout.vanityItemIdsByLocation.Values);
            }

            /// <summary>
            /// Resolves each slot's player item to its BaseGameItemId: five fixed slots, then one
            /// entry per vanity location the hero has equipped.
            /// </summary>
            public PlayerLoadoutDefinition(PlayerHero p_hero, PlayerLoadout p_loadout)
            {
                EquippedItems = new List<string>();
                EquippedItems.Add(PlayerItemContainer.Instance.GetPlayerItem(p_loadout.HeroId).BaseGameItemId);
                EquippedItems.Add(PlayerItemContainer.Instance.GetPlayerItem(p_loadout.PrimaryWeaponId).BaseGameItemId);
                EquippedItems.Add(PlayerItemContainer.Instance.GetPlayerItem(p_loadout.SecondaryWeaponId).BaseGameItemId);
                EquippedItems.Add(PlayerItemContainer.Instance.GetPlayerItem(p_loadout.MeleeWeaponId).BaseGameItemId);
                EquippedItems.Add(PlayerItemContainer.Instance.GetPlayerItem(p_loadout.ExplosiveId).BaseGameItemId);
                foreach (VanityLocation loc in p_hero.EquippedVanityItems.Keys)
                {
                    EquippedItems.Add(PlayerItemContainer.Instance.GetPlayerItem(p_hero.EquippedVanityItems[loc]).BaseGameItemId);
                }
            }
        }

        /// <summary>
        /// Keyed by set ItemId: the set's member ids, and how many equipped items make that set
        /// complete.
        /// </summary>
        Dictionary<string, HashSet<string>> m_cachedSets = new Dictionary<string, HashSet<string>>();
        Dictionary<string, int> m_setListCount = new Dictionary<string, int>();

        static ItemSetFacade m_defaultInstance;

        IGameItemProvider m_gameItemProvider;

        public ItemSetFacade(IGameItemProvider p_gameItemProvider)
        {
            m_gameItemProvider = p_gameItemProvider;
        }

        private ItemSetFacade()
        {
            m_gameItemProvider = new GameItemContainerProvider();
        }

        /// <summary>
        /// Created on first access with the GameItemContainer-backed provider and reused after
        /// that.
        /// </summary>
        public static ItemSetFacade DefaultInstance
        {
            get
            {
                if (m_defaultInstance == null)
                {
                    m_defaultInstance = new ItemSetFacade();
                }
                return m_defaultInstance;
            }
        }

        public List<ItemSet> GetFullSetsInGameLoadout(GameLoadout p_playerLoadout)
        {
            return GetFullSetsForLoadout(new PlayerLoadoutDefinition(p_playerLoadout));
        }

        public List<ItemSet> GetFullSetsForHeroAndPlayerLoadout(PlayerHero p_hero, PlayerLoadout p_loadout)
        {
            return GetFullSetsForLoadout(new PlayerLoadoutDefinition(p_hero, p_loadout));
        }

        public List<ItemSet> GetFullSetsForLoadout(PlayerLoadoutDefinition p_loadout)
        {
            // A HashSet, so a set shared by several equipped items is checked only once.
            HashSet<ItemSet> setSet = new HashSet<ItemSet>();
            foreach (var baseId in p_loadout.EquippedItems)
            {
                var gameItem = m_gameItemProvider.GetGameItem(baseId);
                foreach (var itemSet in gameItem.ItemSets)
                {
                    setSet.Add(itemSet);
                }
            }

            var fullSets = new List<ItemSet>();
            foreach (var itemSet in setSet)
            {
                var typeGukey = itemSet.ItemId;
                if (!m_cachedSets.ContainsKey(typeGukey))
                {
                    CacheSet(itemSet);
                }

                int itemCount = 0;
                var setItems = m_cachedSets[typeGukey];
                bool hasMeleeSpecial = false;
                bool hasMeleeWeapon = false;

                // Each equipped id found in the set adds one, so an id listed twice in the loadout
                // counts twice.
                foreach (var baseId in p_loadout.EquippedItems)
                {
                    if (setItems.Contains(baseId))
                    {
                        itemCount++;
                        // Weapon details here come from the global GameItemContainer rather than
                        // from m_gameItemProvider.
                        Weapon equippedWeapon = GameItemContainer.Instance.GetGameItem(baseId) as Weapon;
                        if (equippedWeapon != null)
                        {
                            // A MeleeSpecial weapon is never recorded as a plain melee weapon,
                            // because the type check only runs when the category differs.
                            if (equippedWeapon.Category == WeaponCategory.MeleeSpecial)
                            {
                                hasMeleeSpecial = true;
                            }
                            else if (equippedWeapon.Type == WeaponType.MeleeWeapon)
                            {
                                hasMeleeWeapon = true;
                            }
                        }
                    }
                }
                // Adds one extra count when the set's equipped items include a MeleeSpecial weapon
                // but no other melee weapon. Example: a set needing a primary and a melee weapon
                // (2), with its primary and a MeleeSpecial equipped, counts 2 + 1 = 3 and is full.
                if (hasMeleeSpecial && !hasMeleeWeapon)
                {
                    itemCount++;
                }
                //check if it consists all items in set
                if (itemCount >= m_setListCount[typeGukey])
                {
                    fullSets.Add(itemSet);
                }
            }

            return fullSets;
        }

        /// <summary>
        /// Derives the required count from the bundle's contents rather than its size: one for each
        /// of the primary, secondary, melee and explosive weapon types present, plus one per
        /// distinct vanity location. Example: a primary, two secondaries, and three vanity items at
        /// two locations give 1 + 1 + 2 = 4.
        /// </summary>
        private void CacheSet(ItemSet p_itemSet)
        {
            bool hasBoostingWeapon = false;
            bool hasMedkit = false;
            bool hasMiningTool = false;
            bool hasHomingShock = false;
            HashSet<VanityLocation> locationSet = new HashSet<VanityLocation>();

            // Stored before the loop, so the member lookup holds every bundled id, including items
            // that add nothing to the count.
            m_cachedSets[p_itemSet.ItemId] = new HashSet<string>(p_itemSet.ItemBundle);

            foreach (var baseId in p_itemSet.ItemBundle)
            {
                GameItem nextItem = m_gameItemProvider.GetGameItem(baseId);

                //checks to see if the set has the types necessary and valid to equip and be usable.
                //logic for weapon categories
                Weapon wpn = nextItem as Weapon;
                if (wpn != null)
                {
                    switch (wpn.Type)
                    {
                        case WeaponType.PrimaryWeapon:
                            hasBoostingWeapon = true;
                            break;
                        case WeaponType.SecondaryWeapon:
                            hasMedkit = true;
                            break;
                        case WeaponType.MeleeWeapon:
                            hasMiningTool = true;
                            break;
                        case WeaponType.Explosive:
                            hasHomingShock = true;
                            break;
                    }
                }
                VanityItem vanity_item = nextItem as VanityItem;
                if (vanity_item != null)
                {
                    locationSet.Add(vanity_item.Location);
                }
            }

            m_setListCount[p_itemSet.ItemId] = 0;

            if (hasBoostingWeapon)
                m_setListCount[p_itemSet.ItemId]++;

            if (hasMedkit)
                m_setListCount[p_itemSet.ItemId]++;

            if (hasMiningTool)
                m_setListCount[p_itemSet.ItemId]++;

            if (hasHomingShock)
                m_setListCount[p_itemSet.ItemId]++;

            m_setListCount[p_itemSet.ItemId] += locationSet.Count;

        }
    }

}
