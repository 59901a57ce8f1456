/*
 * Describes one player loadout. The EsObject constructor reads skill numbers, item ids, hero and
 * skin ids and flags from a server object, then resolves every id through GameItemContainer into
 * model names, item ids, skins and levels held in parallel arrays. GetAllWeaponsInfo flattens
 * those arrays into model-and-level pairs. Equals and GetHashCode compare loadouts only by skills,
 * weapon, explosive, hero and skin ids and hero class, and ToString writes out every field for
 * logging.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using UnityEngine;

using System.Linq;
using System;
using com.branevia.ballistic.model.item;

[System.Serializable]
public class GameLoadout
{
    /// <summary>
    /// Keys under which the server object stores each field; the loadout id is read under its own
    /// literal key in ReadLoadoutId.
    /// </summary>
    class MappingConstants {
        public static readonly string SKILLS = "d";
        public static readonly string BASE_PRIMARY_WEAPON = "e";
        public static readonly string BASE_SECONDARY_WEAPON = "f";
        public static readonly string BASE_MELEE_WEAPON = "g";
        public static readonly string BASE_EXPLOSIVE = "h";
        public static readonly string CURRENT_WEAPON = "i";
        public static readonly string BASE_HERO_ID = "j";
        public static readonly string BASE_HERO_SKIN_ID = "k";

        public static readonly string LOADOUT_NUMBER = "l";
        public static readonly string HERO_LEVEL = "m";

        public static readonly string HAS_SPECIAL_ARMOR = "o";
        public static readonly string HAS_SPECIAL_AMMO = "p";
        public static readonly string VANITY_ITEMS = "q";
    }

    public string loadoutName;
    public int loadoutIdx;

    public string mfaHeadGear;
    public string mfaMiscGear1;
    public string mfaMiscGear2;
    public string smkHeadGear;
    public string smkMiscGear1;
    public string smkMiscGear2;

    /// <summary>
    /// The private ids, skill set and flags are filled only by the EsObject constructor; after the
    /// parameterless one they keep their defaults, so m_skillsSet is null and HasSkill returns
    /// false.
    /// </summary>
    HashSet<HeroSkill> m_skillsSet;
    string m_primaryWeaponId;
    string m_secondaryWeaponId;
    string m_meleeWeaponId;
    string[] m_explosiveIds;
    string m_heroSkinId;
    bool m_hasSpecialArmor;
    bool m_hasSpecialAmmo;

    int m_heroLevel;

    [SerializeField]
    HeroClass m_heroClassSelected;

    public string mfaBody;
    public string smokeBody;
    public string mfaArms;
    public string smokeArms;

    public string heroId;

    /// <summary>
    /// Parallel arrays: index 0 holds the primary weapon and index 1 the secondary, with model, id,
    /// skin and level at the same index.
    /// </summary>
    public string[] mainWeapons;
    public string[] mainWeaponIds;
    public string[] mainWeaponSkins;
    public float[] mainWeaponLevels;

    public string[] meleeWeapons;
    public string[] meleeWeaponIds;
    public string[] meleeWeaponSkins;

    /// <summary>
    /// When built from server data these are sized to the number of explosive ids read, not fixed
    /// at two.
    /// </summary>
    public string[] grenades;
    public string[] grenadeIds;

    public string[] vanityItems;
    public string[] vanityItemIds;
    /// <summary>
    /// One vanity item id per location; when several items share a location, the first one read
    /// wins.
    /// </summary>
    public Dictionary<VanityLocation, string> vanityItemIdsByLocation;

    public string loadoutId;

    /// <summary>
    /// Only allocates fixed-size slots (two main, one melee, two grenades) and an empty vanity map;
    /// names, ids and the private fields stay unset.
    /// </summary>
    public GameLoadout()
    {
        mainWeapons = new string[2];
        mainWeaponIds = new string[2];
        mainWeaponSkins = new string[2];
        mainWeaponLevels = new float[2];

        meleeWeapons = new string[1];
        meleeWeaponIds = new string[1];

        grenades = new string[2];
        grenadeIds = new string[2];
        vanityItemIdsByLocation = new Dictionary<VanityLocation, string>();
    
    }

    public GameLoadout(EsObject p_data)
    {
        // Reads the loadout id first, then the skill numbers; repeated numbers collapse into one
        // entry of the set.
        ReadLoadoutId(p_data);
        int[] intSkills = p_data.getIntegerArray(MappingConstants.SKILLS);
        m_skillsSet = new HashSet<HeroSkill>();

        for (int i = 0; i < intSkills.Length; ++i) {
            m_skillsSet.Add((HeroSkill)intSkills [i]);
        }

        m_primaryWeaponId = p_data.getString(MappingConstants.BASE_PRIMARY_WEAPON);
        m_secondaryWeaponId = p_data.getString(MappingConstants.BASE_SECONDARY_WEAPON);
        m_meleeWeaponId = p_data.getString(MappingConstants.BASE_MELEE_WEAPON);
        m_explosiveIds = p_data.getStringArray(MappingConstants.BASE_EXPLOSIVE);
        heroId = p_data.getString(MappingConstants.BASE_HERO_ID);
        m_heroSkinId = p_data.getString(MappingConstants.BASE_HERO_SKIN_ID);
        // Missing keys fall back to loadout number 1, hero level 1, an empty vanity list and false
        // for both flags; the other keys have no fallback here.
        loadoutIdx = p_data.getInteger(MappingConstants.LOADOUT_NUMBER, 1);
        m_heroLevel = p_data.getInteger(MappingConstants.HERO_LEVEL, 1);
        vanityItemIds = p_data.getStringArray(MappingConstants.VANITY_ITEMS, new string[0]);

        m_hasSpecialArmor = p_data.getBoolean(MappingConstants.HAS_SPECIAL_ARMOR, false);
        m_hasSpecialAmmo = p_data.getBoolean(MappingConstants.HAS_SPECIAL_AMMO, false);

        // The hero and skin items are cast directly, so an id that resolves to another item type
        // throws InvalidCastException.
        var hero = (Hero)GameItemContainer.Instance.GetGameItem(heroId);
        m_heroClassSelected = hero.UniqueIdentifier;

        var heroSkin = (HeroSkin)GameItemContainer.Instance.GetGameItem(m_heroSkinId);

        // Both teams share the skin's model, and the arms model appends _arms: a skin model
        // soldier_a gives soldier_a_arms.
        mfaBody = heroSkin.ItemModel;
        smokeBody = mfaBody;

        mfaArms = heroSkin.ItemModel + "_arms";
        smokeArms = mfaArms;

        mainWeapons = new string[2];
        mainWeaponIds = new string[2];
        mainWeaponSkins = new string[2];
        mainWeaponLevels = new float[2];

        meleeWeapons = new string[1];
        meleeWeaponIds = new string[1];
        meleeWeaponSkins = new string[1];

        grenades = new string[m_explosiveIds.Length];
        grenadeIds = new string[m_explosiveIds.Length];

        mainWeapons [0] = GameItemContainer.Instance.GetGameItem(m_primaryWeaponId).ItemModel;
        mainWeaponIds [0] = GameItemContainer.Instance.GetGameItem(m_primaryWeaponId).ItemId;
        // Skins and levels come through an as-cast to Weapon, and the item is looked up again for
        // every field.
        mainWeaponSkins [0] = (GameItemContainer.Instance.GetGameItem(m_primaryWeaponId) as Weapon).SkinName;
        mainWeaponLevels [0] = (GameItemContainer.Instance.GetGameItem(m_primaryWeaponId) as Weapon).Level;

        mainWeapons [1] = GameItemContainer.Instance.GetGameItem(m_secondaryWeaponId).ItemModel;
        mainWeaponIds [1] = GameItemContainer.Instance.GetGameItem(m_secondaryWeaponId).ItemId;
        mainWeaponSkins [1] = (GameItemContainer.Instance.GetGameItem(m_secondaryWeaponId) as Weapon).SkinName;
        mainWeaponLevels [1] = (GameItemContainer.Instance.GetGameItem(m_secondaryWeaponId) as Weapon).Level;
        
        meleeWeapons [0] = GameItemContainer.Instance.GetGameItem(m_meleeWeaponId).ItemModel;
        meleeWeaponIds [0] = GameItemContainer.Instance.GetGameItem(m_meleeWeaponId).ItemId;
        meleeWeaponSkins [0] = (GameItemContainer.Instance.GetGameItem(m_meleeWeaponId) as Weapon).SkinName;

        for (int i = 0; i < grenades.Length; ++i) {
            grenades [i] = GameItemContainer.Instance.GetGameItem(m_explosiveIds [i]).ItemModel;
            grenadeIds [i] = GameItemContainer.Instance.GetGameItem(m_explosiveIds [i]).ItemId;
        }

        // Models are listed in the same order as vanityItemIds.
        vanityItems = vanityItemIds.Select(itemId => GameItemContainer.Instance.GetGameItem(itemId).ItemModel).ToArray();

        vanityItemIdsByLocation = new Dictionary<VanityLocation, string>();
        foreach (var vanityItem in vanityItemIds.Select(itemId => GameItemContainer.Instance.GetGameItem(itemId) as VanityItem)) {
            var location = vanityItem.Location;
            // With ids a then b at the same location, the map keeps a and logs a warning naming
            // both before skipping b.
            if (vanityItemIdsByLocation.ContainsKey(location)) {
                var currentItem = GameItemContainer.Instance.GetGameItem(vanityItemIdsByLocation[location]);
                UnityEngine.Debug.LogWarning(string.Format("[GameLoadout::GameLoadout] Found a vanity item ({0}) already present in location {1} when reading item {2}. Skipping...", currentItem.ItemName, location.ToString(), vanityItem.ItemName));
            }
            else {
                vanityItemIdsByLocation[location] = vanityItem.ItemId;
            }
        }
    }

    public int HeroLevel { get { return m_heroLevel; } }

    public HeroClass HeroClassSelected { get { return m_heroClassSelected; } }

    /// <summary>
    /// A weapon model name with its level; GetAllWeaponsInfo uses -1 where no level applies.
    /// </summary>
    public class LoadoutWeaponInfo {
        public string WeaponModel;
        public float Level;

        public LoadoutWeaponInfo(string p_weaponModel, float p_level)
        {
            WeaponModel = p_weaponModel;
            Level = p_level;
        }
    }

    /// <summary>
    /// Order is main weapons with their levels, then grenades, then melee weapons, both of the
    /// latter with level -1; a default loadout gives five entries. Arrays are read as they stand,
    /// so null model names pass through.
    /// </summary>
    public IEnumerable<LoadoutWeaponInfo> GetAllWeaponsInfo() {
        var weaponsInfo = new List<LoadoutWeaponInfo>();

        for (int i = 0; i < mainWeapons.Length; ++i) {
            weaponsInfo.Add(new LoadoutWeaponInfo(mainWeapons[i], mainWeaponLevels[i]));
        }

        for (int i = 0; i < grenades.Length; ++i) {
            weaponsInfo.Add(new LoadoutWeaponInfo(grenades[i], -1f));
        }

        for (int i = 0; i < meleeWeapons.Length; ++i) {
            weaponsInfo.Add(new LoadoutWeaponInfo(meleeWeapons[i], -1f));
        }

        return weaponsInfo;
    }

    public Hero GetHero()
    {
        return (Hero)GameItemContainer.Instance.GetGameItem(heroId);
    }

    public HashSet<HeroSkill> GetSkills()
    {
        // Returns the stored set itself, so changes made by the caller alter this loadout and its
        // equality.
        return m_skillsSet;
    }
    public bool HasSkill(HeroSkill p_skill)
    {
        if (m_skillsSet == null)
            return false;
        return m_skillsSet.Contains(p_skill);
    }

    public bool HasSpecialAmmo() {
        return m_hasSpecialAmmo;
    }

    public bool HasSpecialArmor() {
        return m_hasSpecialArmor;
    }

    /// <summary>
    /// Skills are compared as sets and explosive ids in order; loadout index and id, name, hero
    /// level, special flags, team models and vanity items play no part.
    /// </summary>
    public override bool Equals(object obj) {
        if (obj == null) {
            return false;
        }

        GameLoadout otherLoadout = (GameLoadout)obj;

        if (m_skillsSet.SetEquals(otherLoadout.m_skillsSet) &&
            m_primaryWeaponId == otherLoadout.m_primaryWeaponId &&
            m_secondaryWeaponId == otherLoadout.m_secondaryWeaponId &&
            m_meleeWeaponId == otherLoadout.m_meleeWeaponId &&
            m_explosiveIds.SequenceEqual(otherLoadout.m_explosiveIds) &&
            heroId == otherLoadout.heroId &&
            m_heroSkinId == otherLoadout.m_heroSkinId &&
            m_heroClassSelected == otherLoadout.m_heroClassSelected) {

            return true;
        }

        return false;
    }

    public override int GetHashCode() {
        // Mixes the same fields that Equals compares, so equal loadouts hash alike. Each step is
        // hash * 23 + part, so the first step gives 391 plus the skills hash, and overflow wraps
        // in C#'s default unchecked context.
        int hash = 17;

        // The set and the explosive array contribute content hashes; the set's order does not matter.
        int skillsHash = 0;
        foreach (HeroSkill skill in m_skillsSet) {
            skillsHash ^= skill.GetHashCode();
        }
        hash = hash * 23 + skillsHash;
        hash = hash * 23 + m_primaryWeaponId.GetHashCode();
        hash = hash * 23 + m_secondaryWeaponId.GetHashCode();
        hash = hash * 23 + m_meleeWeaponId.GetHashCode();
        // Explosives are mixed in order, matching the ordered comparison in Equals.
        foreach (string explosiveId in m_explosiveIds) {
            hash = hash * 23 + explosiveId.GetHashCode();
        }
        hash = hash * 23 + heroId.GetHashCode();
        hash = hash * 23 + m_heroSkinId.GetHashCode();
        hash = hash * 23 + m_heroClassSelected.GetHashCode();

        return hash;
    }

    public override string ToString()
    {

        var m_skillsSetS = new string[m_skillsSet.Count];

        int i = 0;
        foreach (HeroSkill element in m_skillsSet) {
            m_skillsSetS[i++] = element.ToString();
        }
        // Skills and main weapon levels are first turned into space-separated strings, since
        // String.Join is applied to string arrays here.
        var blarg1 = String.Join(" ", m_skillsSetS);

        var mainWeaponLevelsS = new string[mainWeaponLevels.Length];

        i = 0;
        foreach (float element in mainWeaponLevels) {
            mainWeaponLevelsS[i++] = element.ToString();
        }
        var blarg2 = String.Join(" ", mainWeaponLevelsS);

        // Dictionary does not override ToString, so vanityItemIdsByLocation prints as its type
        // name rather than its entries.
        return " grenadeIds=" + String.Join(" ", grenadeIds) +
            " grenades=" + String.Join(" ", grenades) +
            " heroId=" + heroId +
            " loadoutIdx=" + loadoutIdx +
            " loadoutName=" + loadoutName +
            " m_explosiveIds=" + String.Join(" ", m_explosiveIds) +
            " m_hasSpecialAmmo=" + m_hasSpecialAmmo +
            " m_hasSpecialArmor=" + m_hasSpecialArmor +
            " m_heroClassSelected=" + m_heroClassSelected +
            " m_heroLevel=" + m_heroLevel +
            " m_heroSkinId=" + m_heroSkinId +
            " m_meleeWeaponId=" + m_meleeWeaponId +
            " m_primaryWeaponId=" + m_primaryWeaponId +
            " m_secondaryWeaponId=" + m_secondaryWeaponId +
            " m_skillsSet=" + blarg1 +
            " mainWeaponIds=" + String.Join(" ", mainWeaponIds) +
            " mainWeaponLevels=" + blarg2 +
            " mainWeapons=" + String.Join(" ", mainWeapons) +
            " mainWeaponSkins=" + String.Join(" ", mainWeaponSkins) +
            " meleeWeaponIds=" + String.Join(" ", meleeWeaponIds) +
            " meleeWeapons=" + String.Join(" ", meleeWeapons) +
            " meleeWeaponSkins=" + String.Join(" ", meleeWeaponSkins) +
            " mfaArms=" + mfaArms +
            " mfaBody=" + mfaBody +
            " mfaHeadGear=" + mfaHeadGear +
            " mfaMiscGear1=" + mfaMiscGear1 +
            " mfaMiscGear2=" + mfaMiscGear2 +
            " smkHeadGear=" + smkHeadGear +
            " smkMiscGear1=" + smkMiscGear1 +
            " smkMiscGear2=" + smkMiscGear2 +
            " smokeArms=" + smokeArms +
            " smokeBody=" + smokeBody +
            " vanityItemIds=" + String.Join(" ", vanityItemIds) +
            " vanityItemIdsByLocation=" + vanityItemIdsByLocation +
            " vanityItems=" + String.Join(" ", vanityItems)
        ;
    }
    /// <summary>
    /// Leaves loadoutId null when the key is absent; the EsObject constructor calls this before
    /// reading anything else.
    /// </summary>
    public void ReadLoadoutId(EsObject data)
    {
        this.loadoutId = data.getString("b", null);
    }
}
