/*
 * Converts an Electroserver EsObject that describes a player-owned item into the matching
 * PlayerItem subclass. esObjectToPlayerItem reads the type byte under key "a" and dispatches to
 * one builder per type. Each builder creates its instance when none is passed, fills the fields
 * specific to that type and then calls buildPlayerItem to fill the common fields under keys "b" to
 * "i". Type-specific keys start at "j" and reuse letters across types. Hero and weapon statistics
 * arrive as integer arrays indexed by the declared order of the PlayerHeroStats and WeaponStats
 * enums.
 */
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.player.config;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.platform.utils;

namespace com.branevia.platform.business.mapping{
  public class EsObjectToPlayerItemMapper {

    /// <summary>
    /// Keys a to i are shared by every item; from j on, the same letter means a different field
    /// depending on the item type, so a key can only be read correctly once the type byte is known.
    /// For example, "j" is a hero's level but a loadout's name.
    /// </summary>
    public class MappingConstants {
      public const string PLAYER_ITEM_TYPE = "a";
      public const string ITEM_ID= "b";
      public const string AQUISITION_DATE = "c";
      public const string OWNER_ID = "d";
      public const string GAME_ITEM_ID = "e";
      public const string PURCHASED = "f";
      public const string OWNED = "g";
      public const string RENT_EXPIRE_DATE = "h";
      public const string RENT_EXPIRED_RECENTLY = "i";
	  
	    //Hero
      public const string PLAYER_HERO_LEVEL= "j";
      public const string PLAYER_HERO_XP= "k";
      public const string PLAYER_HERO_TOTAL_XP= "l";
      public const string PLAYER_HERO_AVAILABLE_SKILL_POINTS= "m";
      public const string PLAYER_HERO_EQUIPPED_SKIN= "n";
      public const string PLAYER_HERO_CURRENT_WEAPON_TIER= "o";
      public const string PLAYER_HERO_STATS= "p";
      public const string PLAYER_HERO_EQUIPPED_VANITY_ITEM_IDS = "q";
      public const string PLAYER_HERO_EQUIPPED_VANITY_ITEM_LOCATIONS = "v";
      
      //Loadout
      public const string LOADOUT_NAME= "j";
      public const string LOADOUT_USED_SKILL_POINTS = "k";
	    public const string LOADOUT_NUMBER= "l";
      public const string LOADOUT_SKILLS= "m";
      public const string LOADOUT_PRIMARY_WEAPON= "n";
      public const string LOADOUT_SECONDARY_WEAPON= "o";
      public const string LOADOUT_MELEE_WEAPON= "p";
      public const string LOADOUT_EXPLOSIVE= "q";
      public const string LOADOUT_HERO_ID= "r";
	    
	    //Weapon
	    public const string PLAYER_WEAPON_STATS= "j";
	    public const string PLAYER_WEAPON_LEVEL_LOCKED = "k";
	    
	    //Seasons
	    public const string PLAYER_EVENT_CONFIG_ENTERED_EVENT="j";
	    public const string PLAYER_EVENT_CONFIG_LOCKBOX_OPEN_COUNT="k";
      
    }//MappingConstants

    //Hero
    enum PlayerHeroStats {
      MATCHES_PLAYED,
      TOTAL_CRITICAL_ASSISTS,
      TOTAL_DEATHS,
      TOTAL_DEFENSE_KILLS,
      TOTAL_DOUBLE_KILLS,
      TOTAL_HEADSHOTS,
      TOTAL_KILL_ASSSITS,
      TOTAL_KILL_STREAK_10,
      TOTAL_KILL_STREAK_25,
      TOTAL_KILL_STREAK_5,
      TOTAL_KILLS,
      TOTAL_MARKSMAN_HEADSHOTS,
      TOTAL_MULTI_KILLS,
      TOTAL_PLAYING_TIME,
      TOTAL_SAVIOR_KILLS,
      TOTAL_TRIPLE_KILLS
    }//PlayerHeroStats

    //Weapon
    enum WeaponStats {
      MOST_DAMAGE,
      MOST_FRIEND_KILLS,
      MOST_HEADSHOTS,
      MOST_KILL_ASSISTS,
      MOST_KILLS,
      MOST_MARKSMAN_HEADSHOTS,
      MOST_SAVIOR_KILLS,
      TOTAL_AVENGER_KILLS,
      TOTAL_CRITICAL_ASSISTS,
      TOTAL_DAMAGE,
      TOTAL_DEFENSE_KILLS,
      TOTAL_FRIEND_KILLS,
      TOTAL_HEADSHOTS,
      TOTAL_KILL_ASSISTS,
      TOTAL_KILLS,
      TOTAL_MARKSMAN_HEADSHOTS,
      TOTAL_PLAYING_TIME,
      TOTAL_SAVIOR_KILLS,
      TOTAL_SHOTS_FIRED,
      TOTAL_SHOTS_HIT,
      MOST_AVENGER_KILLS
    }//WeaponStats
	
    /// <summary>
    /// Expects a non-null object, since the type byte is read straight away.
    /// </summary>
    public static PlayerItem esObjectToPlayerItem(EsObject esObject){
      switch(esObject.getByte(MappingConstants.PLAYER_ITEM_TYPE)){
		    case (byte) PlayerItemType.PlayerWeapon:
          return buildPlayerWeapon(esObject);
        case (byte) PlayerItemType.PlayerHero:
          return buildPlayerHero(esObject);
        case (byte) PlayerItemType.PlayerHeroSkin:
          return buildPlayerHeroSkin(esObject);
        case (byte) PlayerItemType.PlayerLoadout:
          return buildPlayerLoadout(esObject);
        case (byte) PlayerItemType.PlayerBoost:
          return buildPlayerBoost(esObject);
        case (byte) PlayerItemType.PlayerLockbox:
          return buildPlayerLockbox(esObject);
        case (byte) PlayerItemType.PlayerUnlockableLevelGate:
          return buildPlayerUnlockableLevelGate(esObject);
        case (byte) PlayerItemType.PlayerItem:
          return buildPlayerItem(esObject);
        case (byte) PlayerItemType.PlayerVanityItem:
          return buildPlayerVanityItem(esObject);
        case (byte) PlayerItemType.PlayerSeasonEventConfigItem:
          return buildPlayerSeasonEventConfigItem(esObject);
      }//switch

      // Any type byte not matched above yields null.
      return null;
    }//esObjectToPlayerItem

    /// <summary>
    /// The optional instance parameter follows the pattern of every builder here: pass an existing
    /// object to have it filled in place, or null to get a new one.
    /// </summary>
    private static PlayerHero buildPlayerHero(EsObject esObject, PlayerHero playerHeroInstance = null){
      if(playerHeroInstance == null){
        playerHeroInstance = new PlayerHero();
      }//if
      // Each scalar hero field passes 0 or an empty string as the default for an absent key.
      playerHeroInstance.Level = esObject.getInteger(MappingConstants.PLAYER_HERO_LEVEL, 0);
      playerHeroInstance.XP = esObject.getInteger(MappingConstants.PLAYER_HERO_XP, 0);
      playerHeroInstance.TotalXP = esObject.getInteger(MappingConstants.PLAYER_HERO_TOTAL_XP, 0);
      playerHeroInstance.AvailableSkillPoints = esObject.getInteger(MappingConstants.PLAYER_HERO_AVAILABLE_SKILL_POINTS, 0);
      playerHeroInstance.EquippedSkinId = esObject.getString(MappingConstants.PLAYER_HERO_EQUIPPED_SKIN, string.Empty);
      playerHeroInstance.CurrentWeaponTier = esObject.getInteger(MappingConstants.PLAYER_HERO_CURRENT_WEAPON_TIER, 0);
      // Always assigns a dictionary, possibly empty, never null.
      playerHeroInstance.EquippedVanityItems = buildEquippedVanityItems (esObject);
        // When the stats array is absent, the stat properties keep whatever values the instance
        // already had. An array shorter than 16 entries throws IndexOutOfRangeException when a
        // missing index is read.
        int[] heroStats = esObject.getIntegerArray(MappingConstants.PLAYER_HERO_STATS, (int[]) null);
        if (heroStats != null) {
          playerHeroInstance.TotalPlayTime = heroStats[(int) PlayerHeroStats.TOTAL_PLAYING_TIME]; 
          playerHeroInstance.TotalKills = heroStats[(int) PlayerHeroStats.TOTAL_KILLS]; 
          playerHeroInstance.TotalDeaths = heroStats[(int) PlayerHeroStats.TOTAL_DEATHS]; 
          playerHeroInstance.TotalHeadshots = heroStats[(int) PlayerHeroStats.TOTAL_HEADSHOTS]; 
          playerHeroInstance.TotalMarksmanHeadshots = heroStats[(int) PlayerHeroStats.TOTAL_MARKSMAN_HEADSHOTS]; 
          playerHeroInstance.TotalSaviorKills = heroStats[(int) PlayerHeroStats.TOTAL_SAVIOR_KILLS]; 
          playerHeroInstance.TotalKillAssists = heroStats[(int) PlayerHeroStats.TOTAL_KILL_ASSSITS]; 
          playerHeroInstance.TotalCriticalAssists = heroStats[(int) PlayerHeroStats.TOTAL_CRITICAL_ASSISTS]; 
          playerHeroInstance.TotalDefenseKills = heroStats[(int) PlayerHeroStats.TOTAL_DEFENSE_KILLS]; 
          playerHeroInstance.TotalDoubleKills = heroStats[(int) PlayerHeroStats.TOTAL_DOUBLE_KILLS]; 
          playerHeroInstance.TotalTripleKills = heroStats[(int) PlayerHeroStats.TOTAL_TRIPLE_KILLS]; 
          playerHeroInstance.TotalMultiKills = heroStats[(int) PlayerHeroStats.TOTAL_MULTI_KILLS]; 
          playerHeroInstance.TotalKillStreaks5 = heroStats[(int) PlayerHeroStats.TOTAL_KILL_STREAK_5];
          playerHeroInstance.TotalKillStreaks10 = heroStats[(int) PlayerHeroStats.TOTAL_KILL_STREAK_10];
          playerHeroInstance.TotalKillStreaks25 = heroStats[(int) PlayerHeroStats.TOTAL_KILL_STREAK_25];
          playerHeroInstance.MatchesPlayed = heroStats[(int) PlayerHeroStats.MATCHES_PLAYED];
        }//if
	  
	    // Base fields are filled after the hero fields; the keys do not overlap, so this order
	    // does not change the result.
	    buildPlayerItem(esObject, playerHeroInstance);
      return playerHeroInstance;
    }//buildPlayerHero

    /// <summary>
    /// Builds a location-to-item-id map from two parallel arrays, locations under "v" and ids under
    /// "q", paired by index. Missing or empty arrays give an empty map, and arrays of different
    /// lengths log a warning and also give an empty map. Example: locations [0, 2] with ids ["x",
    /// "y"] give {0: "x", 2: "y"}.
    /// </summary>
    private static Dictionary<VanityLocation, string> buildEquippedVanityItems (EsObject esObject) {
      Dictionary<VanityLocation, string> equippedVanityItemsDictionary = new Dictionary<VanityLocation, string>();

      byte[] vanityItemLocations = esObject.getByteArray (MappingConstants.PLAYER_HERO_EQUIPPED_VANITY_ITEM_LOCATIONS, (byte[]) null);
      string[] vanityItemIds = esObject.getStringArray (MappingConstants.PLAYER_HERO_EQUIPPED_VANITY_ITEM_IDS, (string[]) null);

      if (vanityItemLocations != null && vanityItemIds != null && vanityItemLocations.Length > 0 && vanityItemIds.Length > 0) {
        if (vanityItemLocations.Length != vanityItemIds.Length) {
          UnityEngine.Debug.LogWarning ("[buildEquippedVanityItems] Vanity items received, but list sizes differ! Aborting.");        
        } else {
          for (int i = 0; i < vanityItemLocations.Length; i++) {
            // Each byte is widened to int before the enum cast. Dictionary.Add throws
            // ArgumentException if the same location appears twice.
            equippedVanityItemsDictionary.Add ((VanityLocation) (int) vanityItemLocations [i], vanityItemIds [i]);
          }
        }
      }

      return equippedVanityItemsDictionary;
    }//buildEquippedVanityItems
	
    /// <summary>
    /// Boost, hero skin, vanity item, lockbox and level gate set no fields of their own here. Their
    /// builders only create the instance and fill the base fields.
    /// </summary>
    private static PlayerBoost buildPlayerBoost(EsObject esObject, PlayerBoost playerBoostInstance = null){
      if(playerBoostInstance == null){
        playerBoostInstance = new PlayerBoost();
      }//if
	  buildPlayerItem(esObject, playerBoostInstance);
      return playerBoostInstance;
    }//buildPlayerBoost
    
    private static PlayerHeroSkin buildPlayerHeroSkin(EsObject esObject, PlayerHeroSkin playerHeroSkinInstance = null){
      if(playerHeroSkinInstance == null){
        playerHeroSkinInstance = new PlayerHeroSkin();
      }//if
	  buildPlayerItem(esObject, playerHeroSkinInstance);
      return playerHeroSkinInstance;
    }//buildPlayerHeroSkin

    private static PlayerVanityItem buildPlayerVanityItem(EsObject esObject, PlayerVanityItem playerVanityItemInstance = null){
      if(playerVanityItemInstance == null){
        playerVanityItemInstance = new PlayerVanityItem();
      }//if
	  buildPlayerItem(esObject, playerVanityItemInstance);
      return playerVanityItemInstance;
    }//buildPlayerVanityItem

    private static PlayerSeasonEventConfigItem buildPlayerSeasonEventConfigItem(EsObject esObject,PlayerSeasonEventConfigItem playerConfigItemInstance=null){
      if(playerConfigItemInstance==null){
        playerConfigItemInstance=new PlayerSeasonEventConfigItem();
      }//if
	  buildPlayerItem(esObject, playerConfigItemInstance);
	  // The lockbox open count (key "k") and the entered-event flag (key "j") pass 0 and false as
	  // defaults.
	  playerConfigItemInstance.EventLockboxOpenCount=esObject.getInteger(MappingConstants.PLAYER_EVENT_CONFIG_LOCKBOX_OPEN_COUNT,0);
      playerConfigItemInstance.EnteredEvent = esObject.getBoolean(MappingConstants.PLAYER_EVENT_CONFIG_ENTERED_EVENT,false);
	  return playerConfigItemInstance;
    }//buildPlayerSeasonEventConfigItem

    private static PlayerLockbox buildPlayerLockbox(EsObject esObject, PlayerLockbox playerLockboxInstance = null){
      if(playerLockboxInstance == null){
        playerLockboxInstance = new PlayerLockbox();
      }//if
	  buildPlayerItem(esObject, playerLockboxInstance);
      return playerLockboxInstance;
    }//buildPlayerLockbox

    private static PlayerUnlockableLevelGate buildPlayerUnlockableLevelGate(EsObject esObject, PlayerUnlockableLevelGate playerUnlockableLevelGateInstance = null){
      if(playerUnlockableLevelGateInstance == null){
        playerUnlockableLevelGateInstance = new PlayerUnlockableLevelGate();
      }//if
	  buildPlayerItem(esObject, playerUnlockableLevelGateInstance);
      return playerUnlockableLevelGateInstance;
    }//buildPlayerUnlockableLevelGate

    private static PlayerLoadout buildPlayerLoadout(EsObject esObject, PlayerLoadout playerLoadoutInstance = null){
      if(playerLoadoutInstance == null){
        playerLoadoutInstance = new PlayerLoadout();
      }//if
      // Used skill points and loadout number pass 0 as the default. The string fields and the
      // skill array below are read without a default.
      playerLoadoutInstance.UsedSkillPoints = esObject.getInteger(MappingConstants.LOADOUT_USED_SKILL_POINTS,0);
      playerLoadoutInstance.LoadoutNumber = esObject.getInteger(MappingConstants.LOADOUT_NUMBER, 0);
      // The skill values arrive as an integer array under "m" and are turned into a list of
      // HeroSkill by ConversionUtil.
      playerLoadoutInstance.Skills = ConversionUtil.CreateListFromArray<HeroSkill>(
        esObject.getIntegerArray(MappingConstants.LOADOUT_SKILLS)
      );//playerLoadoutInstance.Skills
      playerLoadoutInstance.PrimaryWeaponId = esObject.getString(MappingConstants.LOADOUT_PRIMARY_WEAPON);
      playerLoadoutInstance.SecondaryWeaponId = esObject.getString(MappingConstants.LOADOUT_SECONDARY_WEAPON);
      playerLoadoutInstance.MeleeWeaponId = esObject.getString(MappingConstants.LOADOUT_MELEE_WEAPON);
      playerLoadoutInstance.ExplosiveId = esObject.getString(MappingConstants.LOADOUT_EXPLOSIVE);
      playerLoadoutInstance.HeroId = esObject.getString(MappingConstants.LOADOUT_HERO_ID);
      playerLoadoutInstance.Name = esObject.getString(MappingConstants.LOADOUT_NAME);
	    buildPlayerItem(esObject, playerLoadoutInstance);
      return playerLoadoutInstance;
    }//buildPlayerLoadout

    
    
    private static PlayerWeapon buildPlayerWeapon(EsObject esObject, PlayerWeapon playerWeaponInstance = null){
      if(playerWeaponInstance == null){
        playerWeaponInstance = new PlayerWeapon();
      }//if
      // Same rule as for hero stats: a missing array leaves the stat properties untouched, and an
      // array with fewer than 21 entries throws when a missing index is read.
      int[] weaponStats = esObject.getIntegerArray(MappingConstants.PLAYER_WEAPON_STATS, (int[]) null);
      if (weaponStats != null) {
        playerWeaponInstance.MostAvengerKills = weaponStats[(int) WeaponStats.MOST_AVENGER_KILLS];
        playerWeaponInstance.MostDamage = weaponStats[(int) WeaponStats.MOST_DAMAGE];
        playerWeaponInstance.MostFriendKills = weaponStats[(int) WeaponStats.MOST_FRIEND_KILLS];
        playerWeaponInstance.MostHeadshots = weaponStats[(int) WeaponStats.MOST_HEADSHOTS];
        playerWeaponInstance.MostKillAssists = weaponStats[(int) WeaponStats.MOST_KILL_ASSISTS];
        playerWeaponInstance.MostKills = weaponStats[(int) WeaponStats.MOST_KILLS];
        playerWeaponInstance.MostMarksmanHeadshots = weaponStats[(int) WeaponStats.MOST_MARKSMAN_HEADSHOTS];
        playerWeaponInstance.MostSaviorKills = weaponStats[(int) WeaponStats.MOST_SAVIOR_KILLS];
        playerWeaponInstance.AvengerKills = weaponStats[(int) WeaponStats.TOTAL_AVENGER_KILLS];
        playerWeaponInstance.TotalCriticalKillAssists = weaponStats[(int) WeaponStats.TOTAL_CRITICAL_ASSISTS];
        playerWeaponInstance.TotalDamage = weaponStats[(int) WeaponStats.TOTAL_DAMAGE];
        playerWeaponInstance.TotalDefenseKills = weaponStats[(int) WeaponStats.TOTAL_DEFENSE_KILLS];
        playerWeaponInstance.FriendKills = weaponStats[(int) WeaponStats.TOTAL_FRIEND_KILLS];
        playerWeaponInstance.TotalHeadshots = weaponStats[(int) WeaponStats.TOTAL_HEADSHOTS];
        playerWeaponInstance.TotalKillAssistis = weaponStats[(int) WeaponStats.TOTAL_KILL_ASSISTS];
        playerWeaponInstance.TotalKills = weaponStats[(int) WeaponStats.TOTAL_KILLS];
        playerWeaponInstance.TotalMarksmanHeadshots = weaponStats[(int) WeaponStats.TOTAL_MARKSMAN_HEADSHOTS];
        playerWeaponInstance.TotalPlayingTime = weaponStats[(int) WeaponStats.TOTAL_PLAYING_TIME];
        playerWeaponInstance.SaviorKills = weaponStats[(int) WeaponStats.TOTAL_SAVIOR_KILLS];
        playerWeaponInstance.ShotsFired = weaponStats[(int) WeaponStats.TOTAL_SHOTS_FIRED];
        playerWeaponInstance.ShotsHit = weaponStats[(int) WeaponStats.TOTAL_SHOTS_HIT];
      }//if
	  // The level lock flag under "k" passes false as the default.
	  playerWeaponInstance.LevelLocked = esObject.getBoolean(MappingConstants.PLAYER_WEAPON_LEVEL_LOCKED,false);
    buildPlayerItem(esObject, playerWeaponInstance);
      return playerWeaponInstance;
    }//buildPlayerWeapon

    /// <summary>
    /// Fills the fields common to every item. Each typed builder calls it with its own instance.
    /// When it gets no instance, as when the dispatcher handles the plain PlayerItem type, it
    /// creates a PlayerItem of that type.
    /// </summary>
    private static PlayerItem buildPlayerItem(EsObject esObject, PlayerItem playerItemInstance = null){
      //Not normally used, but just in case
      if(playerItemInstance == null){
        playerItemInstance = new PlayerItem(PlayerItemType.PlayerItem);
      }//if
      playerItemInstance.ItemId = esObject.getString(MappingConstants.ITEM_ID);
      // The acquisition time arrives as a long of milliseconds and is converted by
      // ConversionUtil.MSEpochToLocalDateTime. When the key is absent, 0 is passed in.
      playerItemInstance.AquisitionDate = ConversionUtil.MSEpochToLocalDateTime(esObject.getLong(MappingConstants.AQUISITION_DATE, 0L));
      playerItemInstance.BaseGameItemId = esObject.getString(MappingConstants.GAME_ITEM_ID);
      playerItemInstance.Purchased = esObject.getBoolean(MappingConstants.PURCHASED, false);
      playerItemInstance.IsOwned = esObject.getBoolean(MappingConstants.OWNED, false);
      // Both rental values are stored as the raw longs received, or 0 when absent, with no date
      // conversion.
      playerItemInstance.ExpireDate = esObject.getLong(MappingConstants.RENT_EXPIRE_DATE, 0L);
      playerItemInstance.RecentlyExpired = esObject.getLong(MappingConstants.RENT_EXPIRED_RECENTLY, 0L);
      return playerItemInstance;
    }//buildPlayerItem

  }//EsObjectToPlayerItemMapper

}
