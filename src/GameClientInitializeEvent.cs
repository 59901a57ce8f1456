/*
 * Handles the game-client initialization exchange. Incoming data fills two maps keyed by weapon
 * boost type: bonus counts from "wb" and user name lists from "UNL". Each entry holds the type
 * under "a" and the value under "b". When both maps end up non-empty they are cached on the game
 * controller. On the way out, the event sends the local clock's ping under message type 13.
 */
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using UnityEngine;

public class GameClientInitializeEvent : GameClientNetworkEvent
{
    #region internal constants

    public const string PING = "p";
    public const string USER_NAME_LIST = "UNL";
    public const string WEAPON_BONUS_INFO = "wb";
    public const string WEAPON_BONUS_ENTRY_KEY = "a";
    public const string WEAPON_BONUS_ENTRY_VALUE = "b";

    #endregion

    #region internal members

    Dictionary<WeaponBoost.Type, List<string>> userNameMap;
    Dictionary<WeaponBoost.Type, int> weaponBonusCount;

    #endregion

    #region constructors

    public GameClientInitializeEvent()
    {

    }

    public GameClientInitializeEvent(EsObject data)
        : base(data)
    {
        userNameMap = new Dictionary<WeaponBoost.Type, List<string>>();
        weaponBonusCount = new Dictionary<WeaponBoost.Type, int>();

        if (data.variableExists(WEAPON_BONUS_INFO))
        {
            EsObject[] weaponBonusInfo = data.getEsObjectArray( WEAPON_BONUS_INFO );

            for (int i = 0; i < weaponBonusInfo.Length; ++i)
            {
                ProcessWeaponBoost(weaponBonusInfo[i]);
            }

            // The name list is read only when bonus info is present.
            EsObject[] weaponBonusNames = data.getEsObjectArray( USER_NAME_LIST );
            for (int i = 0; i < weaponBonusNames.Length; ++i)
            {
                ProcessUserName(weaponBonusNames[i]);
            }
        }

        // Caching happens only when both maps got at least one entry, so with no "wb" key nothing
        // is cached.
        if (userNameMap != null && weaponBonusCount != null && userNameMap.Count > 0 && weaponBonusCount.Count > 0)
        {
            CachedWeaponBoostInformation _cachedInfo = new CachedWeaponBoostInformation(userNameMap, weaponBonusCount);
            NetworkManager.networkManager.gameController.CacheWeaponBoostInformation(_cachedInfo);
        }
    }

    #endregion

    #region internal implementation

    void ProcessUserName(EsObject boostInfo)
    {
        WeaponBoost.Type weaponType = (WeaponBoost.Type)boostInfo.getInteger(WEAPON_BONUS_ENTRY_KEY);
        string[] userArray = boostInfo.getStringArray(WEAPON_BONUS_ENTRY_VALUE);

        List<string> users = new List<string>(userArray);
        // A later entry for the same boost type overwrites the earlier name list.
        userNameMap[weaponType] = users;
    }

    void ProcessWeaponBoost(EsObject boostInfo)
    {
        WeaponBoost.Type weaponType = (WeaponBoost.Type)boostInfo.getInteger(WEAPON_BONUS_ENTRY_KEY);
        int weaponCount = boostInfo.getInteger(WEAPON_BONUS_ENTRY_VALUE);

        // The same overwrite rule applies here: duplicate entries for a type keep the last count.
        weaponBonusCount[weaponType] = weaponCount;
    }
    #endregion

    #region INetworkEvent implementation
    public override EsObject ToEsObject()
	{
		EsObject result = base.ToEsObject();
        result.setByte( "a", (byte)13 );
        result.setFloat( PING, NetworkManager.networkManager.clock.Ping);
        
		return result;
	}


    public override bool IsValid()
    {
        // Always valid, whatever data arrived.
        return true;
    }

    #endregion
    #region interface implementation default of object
    public override string ToString()
    {
        return string.Format("[GameClientInitializeEvent: Base={0}]"
                             , base.ToString());
    }
    #endregion
}
