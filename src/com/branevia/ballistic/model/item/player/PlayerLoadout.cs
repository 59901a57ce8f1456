/*
 * Stores one player loadout: chosen skills, used skill points, a loadout number and name, an ammo
 * type, and the item ids of its hero, primary, secondary and melee weapons and explosive. The ids
 * are the stored state; the matching PlayerWeapon and PlayerHero objects are filled only by
 * SetReferences, which looks up each id in PlayerItemContainer. Update copies the ids and settings
 * from another loadout but leaves the resolved objects alone, so SetReferences has to follow
 * Update before the object properties match the ids. ToString lists the ids and the resolved
 * objects together with the base item text.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

namespace com.branevia.ballistic.model.item.player
{
    /// <summary>
    /// Serializable together with SerializeField exposes the private id, skill, point, number and
    /// ammo fields to Unity serialization; m_name and the resolved references have no attribute and
    /// are left out.
    /// </summary>
    [Serializable]
    public class PlayerLoadout : PlayerItem
    {
        [SerializeField]private int m_usedSkillPoints;
        [SerializeField]private int m_loadoutNumber;

        [SerializeField]private List<HeroSkill> m_skills;
        [SerializeField]private string m_primaryWeaponId;
        [SerializeField]private string m_secondaryWeaponId;
        [SerializeField]private string m_meleeWeaponId;
        [SerializeField]private string m_explosiveId;
        [SerializeField]private string m_heroId;
        [SerializeField]private AmmoType m_ammoType;
        private string m_name;

        /// <summary>
        /// Filled only by SetReferences and exposed without setters, so they stay null until it
        /// runs.
        /// </summary>
        private PlayerWeapon m_primaryWeapon;
        private PlayerWeapon m_secondaryWeapon;
        private PlayerWeapon m_meleeWeapon;
        private PlayerWeapon m_explosive;
        private PlayerHero m_hero;

        public PlayerLoadout() : base(PlayerItemType.PlayerLoadout)
        {

        }

        public string Name {
            get { return m_name; }
            set { m_name = value; }
        }

        public int UsedSkillPoints
        {
            get {return m_usedSkillPoints;}
            set{ m_usedSkillPoints = value; }
        }

        public int LoadoutNumber
        {
            get { return m_loadoutNumber; }
            set { m_loadoutNumber = value; }
        }

        public List<HeroSkill> Skills
        {
            get { return m_skills; }
            set { m_skills = value; }
        }

        /// <summary>
        /// Null-safe count: a null skill list counts as 0, which ToString relies on to size its
        /// array.
        /// </summary>
        public int SkillCount{
            get {return m_skills==null?0:m_skills.Count;}
        }

        public string PrimaryWeaponId
        {
            get { return m_primaryWeaponId; }
            set { m_primaryWeaponId = value; }
        }

        public string SecondaryWeaponId
        {
            get { return m_secondaryWeaponId; }
            set { m_secondaryWeaponId = value; }
        }

        public string MeleeWeaponId
        {
            get { return m_meleeWeaponId; }
            set { m_meleeWeaponId = value; }
        }

        public string ExplosiveId
        {
            get { return m_explosiveId; }
            set { m_explosiveId = value; }
        }

        public string HeroId
        {
            get { return m_heroId; }
            set { m_heroId = value; }
        }

        public AmmoType Ammo
        {
            get { return m_ammoType; }
            set { m_ammoType = value; }
        }

        public PlayerWeapon Explosive
        {
            get
            {
                return m_explosive;
            }
        }

        public PlayerHero Hero
        {
            get
            {
                return m_hero;
            }
        }

        public PlayerWeapon MeleeWeapon
        {
            get
            {
                return m_meleeWeapon;
            }
        }

        public PlayerWeapon PrimaryWeapon
        {
            get
            {
                return m_primaryWeapon;
            }
        }

        public PlayerWeapon SecondaryWeapon
        {
            get
            {
                return m_secondaryWeapon;
            }
        }

        /// <summary>
        /// A null or non-loadout argument fails the is test and returns before anything is changed,
        /// base fields included.
        /// </summary>
        public override void Update(PlayerItem other)
        {
            if(!(other is PlayerLoadout))
            {
                return;
            }
            base.Update(other);
            PlayerLoadout playerLoadout = (PlayerLoadout)other;
            m_usedSkillPoints = playerLoadout.m_usedSkillPoints;
            m_loadoutNumber = playerLoadout.m_loadoutNumber;
            // Shares the other loadout's list object rather than copying its entries, so later
            // edits to either list show in both loadouts.
            m_skills = playerLoadout.m_skills;
            m_primaryWeaponId = playerLoadout.m_primaryWeaponId;
            m_secondaryWeaponId = playerLoadout.m_secondaryWeaponId;
            m_meleeWeaponId = playerLoadout.m_meleeWeaponId;
            m_explosiveId = playerLoadout.m_explosiveId;
            m_heroId = playerLoadout.m_heroId;
            m_ammoType = playerLoadout.m_ammoType;
            m_name = playerLoadout.m_name;
        }

        public override void SetReferences()
        {
            base.SetReferences();
            // Each explicit cast throws InvalidCastException if its id maps to an item of another
            // type.
            m_primaryWeapon = (PlayerWeapon)PlayerItemContainer.Instance.GetPlayerItem(m_primaryWeaponId);
            m_secondaryWeapon = (PlayerWeapon)PlayerItemContainer.Instance.GetPlayerItem(m_secondaryWeaponId);
            m_meleeWeapon = (PlayerWeapon)PlayerItemContainer.Instance.GetPlayerItem(m_meleeWeaponId);
            m_explosive = (PlayerWeapon)PlayerItemContainer.Instance.GetPlayerItem(m_explosiveId);
            m_hero = (PlayerHero)PlayerItemContainer.Instance.GetPlayerItem(m_heroId);
        }

        /// <summary>
        /// Returns false for a null or empty list; otherwise uses List.Contains, which compares
        /// with HeroSkill's default equality.
        /// </summary>
        public bool HasSkill(HeroSkill p_skill){
            if (m_skills != null)
            {
                if (m_skills.Count > 0)
                {
                    return m_skills.Contains(p_skill);
                }
            }else{
                return false;
            }
            return false;
        }

        public override string ToString()
        {
            // The array is sized from SkillCount, so 3 skills give 3 strings, joined with spaces
            // as "a b c".
            string[] skillNames = new string[SkillCount];
            int i = 0;
            if (m_skills != null)
            {
                foreach(HeroSkill s in m_skills)
                {
                    skillNames[i++] = s.ToString();
                }
            }
            string skillDescription = string.Join(" ", skillNames);
			// Resolved objects print through their own ToString, and null ones add empty text to
			// the concatenation.
			return "[m_ammoType=" + m_ammoType + ",m_explosive=" + m_explosive + ",m_explosiveId=" + m_explosiveId +
				",m_hero=" + m_hero + ",m_heroId=" + m_heroId + ",m_loadoutNumber=" + m_loadoutNumber + ",m_meleeWeapon=" + m_meleeWeapon + ",m_meleeWeaponId=" + m_meleeWeaponId +
				",m_name=" + m_name + ",m_primaryWeapon=" + m_primaryWeapon + ",m_primaryWeaponId=" + m_primaryWeaponId + ",m_secondaryWeapon=" + m_secondaryWeapon + 
				",m_secondaryWeaponId=" + m_secondaryWeaponId + ",m_skills=" + skillDescription + ",m_usedSkillPoints=" + m_usedSkillPoints + "]" + ",base=" + base.ToString();
        }
    }
}
