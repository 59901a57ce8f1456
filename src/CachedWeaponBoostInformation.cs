/*
 * Holds per-boost-type lists of user names and bonus counts, and answers lookups by
 * WeaponBoost.Type with fallback values for types that have no entry. The constructor keeps the
 * two dictionaries the caller passed in, so later changes to them show through here.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.weapon;

public class CachedWeaponBoostInformation
{
    public CachedWeaponBoostInformation (Dictionary<WeaponBoost.Type, List<string>> p_usernames, Dictionary<WeaponBoost.Type, int> p_bonusCounts)
    {
        UserNameMap = p_usernames;
        WeaponBonusCount = p_bonusCounts;
    }

    public Dictionary<WeaponBoost.Type,List<string>> UserNameMap {get; private set;}

    public Dictionary<WeaponBoost.Type, int> WeaponBonusCount {get; private set;}

    /// <summary>
    /// A type with no name list yields 1, not 0.
    /// </summary>
    public int GetNameQuantity(WeaponBoost.Type p_type)
    {
        if (UserNameMap.ContainsKey(p_type))
        {
            return UserNameMap[p_type].Count;
        }
        return 1;
    }

    public string GetNames(WeaponBoost.Type p_type)
    {
        // Joins the names with ", ", so [a, b] gives "a, b"; a type with no entry gives an empty
        // string.
        string namesList = string.Empty;
        if (UserNameMap.ContainsKey(p_type)){
            for(int i = 0; i < UserNameMap[p_type].Count; ++i){
                namesList += UserNameMap[p_type][i];
                if (i < UserNameMap[p_type].Count -1){
                    namesList += ", ";
                }
            }
        }
        return namesList;
    }

    public int GetCounts(WeaponBoost.Type p_type)
    {
        if (WeaponBonusCount.ContainsKey(p_type))
        {
            return WeaponBonusCount[p_type];
        }
        return 0;
    }

    /// <summary>
    /// Only types that have a name list are returned, in the dictionary's key order; a type that
    /// appears only in the count map is left out.
    /// </summary>
    public List<WeaponBoost.Type> GetBoostTypes()
    {
        return new List<WeaponBoost.Type>(UserNameMap.Keys);
    }

}
