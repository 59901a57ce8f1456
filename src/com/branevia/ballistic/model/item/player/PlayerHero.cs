/*
 * Tracks a player's copy of a hero: level and XP values, skill points, equipped skin and vanity
 * items, weapon tier and running usage counters. Update overwrites these from another PlayerHero,
 * on top of the base item fields. SetReferences separately resolves the equipped skin id into a
 * PlayerHeroSkin through PlayerItemContainer. Because these are separate steps, EquippedSkin stays
 * stale after Update or after a change to EquippedSkinId, until SetReferences runs again.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;

namespace com.branevia.ballistic.model.item.player
{
    public class PlayerHero : PlayerItem
    {
        private int m_level;
        private int m_xp;
        private int m_totalXP;
        private int m_availableSkillPoints;
        private string m_equippedSkinId;
        private int m_currentWeaponTier;
        private Dictionary<VanityLocation, string> m_equippedVanityItems;

        //Usage Stat
        public int TotalPlayTime;
        public int TotalKills;
        public int TotalDeaths;
        public int TotalHeadshots;
        public int TotalMarksmanHeadshots;
        public int TotalSaviorKills;
        public int TotalKillAssists;
        public int TotalCriticalAssists;
        public int TotalDefenseKills;
        public int TotalDoubleKills;
        public int TotalTripleKills;
        public int TotalMultiKills;
        public int TotalKillStreaks5;
        public int TotalKillStreaks10;
        public int TotalKillStreaks25;
        public int MatchesPlayed;


        /// <summary>
        /// Set only by SetReferences and has no setter, so it matches m_equippedSkinId as of the
        /// last call.
        /// </summary>
        private PlayerHeroSkin m_equippedSkin;

        public PlayerHero() : base(PlayerItemType.PlayerHero)
        {

        }

        public int Level
        {
            get { return m_level; }
            set { m_level = value; }
        }

        public int XP
        {
            get { return m_xp; }
            set { m_xp = value; }
        }

        public int TotalXP
        {
            get { return m_totalXP; }
            set { m_totalXP = value; }
        }

        public int AvailableSkillPoints
        {
            get { return m_availableSkillPoints; }
            set { m_availableSkillPoints = value; }
        }

        public string EquippedSkinId
        {
            get { return m_equippedSkinId; }
            set { m_equippedSkinId = value; }
        }

        public Dictionary<VanityLocation, string> EquippedVanityItems
        {
            get { return m_equippedVanityItems; }
            set { m_equippedVanityItems = value; }
        }

        public int CurrentWeaponTier
        {
            get {return m_currentWeaponTier;}
            set{m_currentWeaponTier = value;}
        }

        public PlayerHeroSkin EquippedSkin
        {
            get
            {
                return m_equippedSkin;
            }
        }

        public override void SetReferences()
        {
            base.SetReferences();
            // The explicit cast throws InvalidCastException if the item found under that id is not
            // a PlayerHeroSkin.
            m_equippedSkin = (PlayerHeroSkin)com.branevia.platform.PlayerItemContainer.Instance.GetPlayerItem(m_equippedSkinId);
        }

        public override void Update(PlayerItem other)
        {
            // The is test is also false for null, so a null or non-hero argument leaves every
            // field unchanged, the base fields included.
            if (!(other is PlayerHero))
            {
                return;
            }
            // The base copies acquisition, expiry, ownership, purchase and recent-expiry state;
            // neither level copies ItemId or BaseGameItemId.
            base.Update(other);
            PlayerHero hero = (PlayerHero)other;
            m_level = hero.m_level;
            m_xp = hero.m_xp;
            m_totalXP = hero.m_totalXP;
            m_availableSkillPoints = hero.m_availableSkillPoints;
            m_equippedSkinId = hero.m_equippedSkinId;
            // Assigns the same dictionary reference, so both heroes share one vanity map
            // afterwards.
            m_equippedVanityItems = hero.m_equippedVanityItems;
            m_currentWeaponTier = hero.m_currentWeaponTier;
            // Counters are overwritten, not added: 40 local kills and 35 incoming kills end at 35.
            TotalPlayTime = hero.TotalPlayTime;
            TotalKills = hero.TotalKills;
            TotalDeaths = hero.TotalDeaths;
            TotalHeadshots = hero.TotalHeadshots;
            TotalMarksmanHeadshots = hero.TotalMarksmanHeadshots;
            TotalSaviorKills = hero.TotalSaviorKills;
            TotalKillAssists = hero.TotalKillAssists;
            TotalCriticalAssists = hero.TotalCriticalAssists;
            TotalDefenseKills = hero.TotalDefenseKills;
            TotalDoubleKills = hero.TotalDoubleKills;
            TotalTripleKills = hero.TotalTripleKills;
            TotalMultiKills = hero.TotalMultiKills;
            TotalKillStreaks5 = hero.TotalKillStreaks5;
            TotalKillStreaks10 = hero.TotalKillStreaks10;
            TotalKillStreaks25 = hero.TotalKillStreaks25;
            MatchesPlayed = hero.MatchesPlayed;
        }
    }
}
