/*
 * Applies a spawn broadcast to the sending client. The constructor reads the weapon name, skin,
 * level and optional loadout and copies them onto the sender. It then reads the spawn location,
 * armor, health and the new-bonus flag. When that flag is set, each "wb" entry becomes a weapon
 * boost notification sent through the game controller. On the way out, the event carries only the
 * base fields with message type 10, and it is valid only with a loadout.
 */
using Electrotank.Electroserver5.Api;
using com.branevia.ballistic.model.item.player;

public class SpawnEvent : GameClientNetworkEvent
{
    private const string WEAPON_SLOT = "w";
    private const string WEAPON_SKIN = "ws";
    private const string WEAPON_LEVEL = "wl";
    private const string LOADOUT  = "l";
    private const string HEALTH   = "h";
    private const string ARMOR    = "s";
    private const string SPAWN_ID = "is";

    private const string NEW_BONUS = "nb";
    private const string WEAPON_BONUS_INFO = "wb";
    private const string WEAPON_BONUS_ENTRY_KEY = "a";
    private const string WEAPON_BONUS_ENTRY_VALUE = "b";

    #region internal members
    internal float Armor { get; private set; }
    internal float Health { get; private set; }
    internal bool NewBonus { get; private set; }
    internal int BoostValue { get; private set; }

	internal string SpawnLocationId;

    internal string weaponInUse;
    internal string weaponSkin;

    internal float weaponLevel;

    internal GameLoadout loadout;

    #endregion

    #region constructors

    public SpawnEvent()
    {
    }

    public SpawnEvent(EsObject data) : base (data)
    {
        // Weapon fields default to empty text and a level of 0.
        weaponInUse = data.getString(WEAPON_SLOT, string.Empty);
        weaponSkin = data.getString(WEAPON_SKIN, string.Empty);
        weaponLevel = data.getFloat(WEAPON_LEVEL, 0.0f);
        if (data.variableExists(LOADOUT))
        {
            loadout = new GameLoadout(data.getEsObject(LOADOUT));
        }

        // With no resolved sender, the spawn location, armor, health and bonus data are never read
        // and stay at their defaults.
        if (Sender == null)
        {
            return;
        }

        Sender.spawned      = true;
        Sender.currentLoadout = loadout;
        Sender.weaponName      = weaponInUse;
        Sender.weaponSkin = weaponSkin;
        Sender.weaponLevel = weaponLevel;
        SpawnLocationId = data.getString(SPAWN_ID, string.Empty);

        Armor  = data.getFloat(ARMOR, 0 );
        // Armor defaults to 0 and health to 1 when absent.
        Health = data.getFloat(HEALTH, 1 );

        if (data.variableExists(NEW_BONUS))
        {
            NewBonus = data.getBoolean(NEW_BONUS);
        }

        // Boost entries are processed only when "nb" is true; with "nb" absent, NewBonus stays
        // false and "wb" is ignored.
        if ( NewBonus && data.variableExists(WEAPON_BONUS_INFO))
        {
            EsObject[] weaponBonusInfo = data.getEsObjectArray(WEAPON_BONUS_INFO, null);
            if( weaponBonusInfo != null )
            {
                for( int i = 0; i < weaponBonusInfo.Length; ++i )
                {
                    ProcessWeaponBoost( weaponBonusInfo[i] );
                }
            }
        }
    }
    #endregion

    #region internal implementation

    void ProcessWeaponBoost(EsObject p_boostInfo)
    {   
        // Each entry holds the boost type under "a" and its value under "b", and the resulting
        // boost is tied to the sender id.
        WeaponBoost.Type offset = (WeaponBoost.Type)p_boostInfo.getInteger(WEAPON_BONUS_ENTRY_KEY);
        int boostValue = p_boostInfo.getInteger(WEAPON_BONUS_ENTRY_VALUE);

        WeaponBoost boost = new WeaponBoost(offset, boostValue, SenderId);
        NetworkManager.networkManager.gameController.FireWeaponBoostNotification(boost);
    }

    /// <summary>
    /// Lets callers replace the received health after construction.
    /// </summary>
    internal void ManuallySetMaxHealth(float p_val)
    {
        Health = p_val;
    }
    #endregion

    #region INetworkEvent implementation
    public override EsObject ToEsObject()
    {
        EsObject result = base.ToEsObject();
        result.setByte("a", (byte)10 );
        return result;
    }

    public override bool IsValid()
    {
        return base.IsValid() && loadout != null;
    }

    #endregion

    #region public interface default implementation

    public override string ToString()
    {
        return "UserId: " + SenderId.ToString()                          + 
            "\nWeaponInUse: " + weaponInUse                                + 
            (loadout != null? "\nLoadout: " + loadout.ToString() : string.Empty);
    }
    #endregion
}
