/*
 * Converts server replies held in EsObjects into the client's response models. Region, ranking and
 * lockbox replies each become a single response object. The four sync builders share one pattern:
 * updated entries under "b" are mapped one by one into a list, entries that fail to map are logged
 * and dropped, and deleted ids under "c" are copied into a second list. Config items are
 * dispatched on their type byte and built in layers, a season item filling its own fields before
 * the same instance passes through the event layer and then the base layer.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.settings.pricemodel;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.item.config;
using com.branevia.ballistic.model.item.config.events;
using UnityEngine;
using com.branevia.ballistic.model.item.player;
using Electrotank.Electroserver5.Api;
using com.branevia.platform.model.response;
using com.branevia.ballistic.model.item.game;

namespace com.branevia.platform.business.mapping
{
    public class EsObjectResponseBuilder
    {
        private const string SUCCESS = "s";
        private const string PREFERRED_REGION = "b";
        private const string RANKING_ENTRIES = "re";
        private const string RANKING_ENTRY_GUKEY = "ri";
        private const string RANKING_ENTRY_RANK = "rk";
        private const string RANKING_ENTRY_PLAYER_NAME = "rn";
        private const string RANKING_ENTRY_RATING = "rt";
        private const string LOCKBOX_OPENED_ITEM = "oi";
        private const string LOCKBOX_OPENED_ITEM_PERIOD = "op";

        /// <summary>
        /// The sync responses reuse "b" and "c" for their updated and deleted lists; each set is
        /// read from a different payload, and "b" also names the preferred region in region change
        /// replies.
        /// </summary>
        private const string PLAYER_ITEM_SYNC_UPDATED_ITEMS = "b";
        private const string PLAYER_ITEM_SYNC_DELETED_ITEMS = "c";

        private const string GAME_ITEM_SYNC_UPDATED_ITEMS = "b";
        private const string GAME_ITEM_SYNC_DELETED_ITEMS = "c";

        private const string CONFIG_ITEM_SYNC_UPDATED_ITEMS = "b";
        private const string CONFIG_ITEM_SYNC_DELETED_ITEMS = "c";

        private const string SETTINGS_SYNC_UPDATED_ITEMS = "b";
        private const string SETTINGS_SYNC_DELETED_ITEMS = "c";

        /// <summary>
        /// Config fields and the event and season fields below share one key space, so a season
        /// item reads keys "a" through "l" from a single object.
        /// </summary>
        private const string CONFIG_ITEM_TYPE = "a";
        private const string CONFIG_ITEM_ID = "b";
        private const string CONFIG_ITEM_NAME = "c";

        private const string EVENT_TIME_RANGE_LIST = "d";

        //Season Config Item
        private const string SEASON_EVENT_ITEMS = "e";
        private const string SEASON_EVENT_DAILY_ITEM = "f";
        private const string SEASON_EVENT_PRICE_MODEL = "g";
        private const string SEASON_EVENT_LOCKBOX_ITEM = "h";
        private const string SEASON_EVENT_DISPLAY_DATE = "i";
        private const string SEASON_EVENT_COLOR = "j";
        private const string SEASON_EVENT_UI_TEMPLATE = "k";
        private const string SEASON_EVENT_COLOR_SECONDARY = "l";
        
        // Game Item
        private const string GAME_ITEM_TYPE = "a";
        private const string GAME_ITEM_ID = "b";
        private const string GAME_ITEM_NAME = "c";
        
        public static RegionChangeResponse BuildRegionChangeResponse(EsObject p_data)
        {
            RegionChangeResponse response = null;
            // A null payload yields a default-constructed response rather than null; otherwise a
            // missing success flag reads as false and a missing region as null.
            if (p_data != null)
            {
                response = new RegionChangeResponse(p_data.getBoolean(SUCCESS, false),
                                                    p_data.getString(PREFERRED_REGION, null));
            }
            else
            {
                response = new RegionChangeResponse();
            }

            return response;
        }

        public static LeaderboardRankingsResponse BuildRankingResponse(EsObject p_data)
        {
            LeaderboardRankingsResponse retVal = null;
            // Unlike the region change builder, a null payload returns null here, so callers must
            // check the result.
            if (p_data != null)
            {
                // The entries array is read without a default; each entry becomes one ranking
                // entry, kept in the same order.
                EsObject[] rankingEntriesArray = p_data.getEsObjectArray(RANKING_ENTRIES);

                List<LeaderboardsRankingEntry> rankingEntries = new List<LeaderboardsRankingEntry>();
                for (int i = 0; i < rankingEntriesArray.Length; i++)
                {
                    rankingEntries.Add(BuildRankingEntry(rankingEntriesArray[i]));
                }

                retVal = new LeaderboardRankingsResponse(p_data.getBoolean(SUCCESS, false), rankingEntries);
            }

            return retVal;
        }

        public static LeaderboardsRankingEntry BuildRankingEntry(EsObject p_data)
        {
            // No defaults are given here, so each entry needs a rank, a player name and a rating,
            // and p_data must not be null.
            LeaderboardsRankingEntry rankingEntry = new LeaderboardsRankingEntry(p_data.getInteger(RANKING_ENTRY_RANK),
                                                                                 p_data.getString(RANKING_ENTRY_PLAYER_NAME),
                                                                                 p_data.getInteger(RANKING_ENTRY_RATING));
            return rankingEntry;
        }

        public static LockboxOpenResponse BuildLockboxOpenResponse(bool p_success, EsObject p_data)
        {
            LockboxOpenResponse lockboxOpenResponse;

            // Success comes from the caller, not the payload; a missing item id becomes an empty
            // string and a missing period is passed to PurchasePeriod as 0. p_data is dereferenced
            // unchecked, so it must not be null.
            lockboxOpenResponse = new LockboxOpenResponse(p_success,
                                                          p_data.getString(LOCKBOX_OPENED_ITEM, string.Empty),
                                                          new PurchasePeriod(p_data.getShort(LOCKBOX_OPENED_ITEM_PERIOD, (short) 0)));

            return lockboxOpenResponse;
        }

        public static PlayerItemSyncResponse BuildPlayerItemSyncResponse(EsObject p_data)
        {
            // A null payload returns null; a payload with neither key still gives a response with
            // an empty updated list and a null deleted list.
            if (p_data == null)
            {
                return null;
            }

            EsObject[] updatedItems = p_data.getEsObjectArray(PLAYER_ITEM_SYNC_UPDATED_ITEMS, null);
            string[] deletedItems = p_data.getStringArray(PLAYER_ITEM_SYNC_DELETED_ITEMS, null);

            List<PlayerItem> parsedUpdatedItems = new List<PlayerItem>();
            if (updatedItems != null)
            {
                foreach (EsObject updatedItem in updatedItems)
                {
                    // Entries the mapper cannot turn into a PlayerItem are logged and skipped, so
                    // three incoming entries with one bad one yield a list of two.
                    PlayerItem currentItem = EsObjectToPlayerItemMapper.esObjectToPlayerItem(updatedItem);
                    if (currentItem != null)
                        parsedUpdatedItems.Add(currentItem);
                    else
                    {
                        Debug.LogWarning("Failed to parse updated item for data: " + (updatedItem == null ? "null" : updatedItem.tostring("   ")));
                    }
                }
            }

            // The deleted list stays null when "c" is absent, so callers can tell a missing key
            // from an empty array.
            List<string> parsedDeletedItems = null;
            if (deletedItems != null)
                parsedDeletedItems = new List<string>(deletedItems);
            
            return new PlayerItemSyncResponse(parsedUpdatedItems, parsedDeletedItems);
        }

        public static GameItemSyncResponse BuildGameItemSyncResponse(EsObject p_data)
        {
            if (p_data == null)
            {
                return null;
            }

            EsObject[] updatedItems = p_data.getEsObjectArray(GAME_ITEM_SYNC_UPDATED_ITEMS, null);
            string[] deletedItems = p_data.getStringArray(GAME_ITEM_SYNC_DELETED_ITEMS, null);

            List<GameItem> parsedUpdatedItems = new List<GameItem>();
            if (updatedItems != null)
            {
                foreach (EsObject updatedItem in updatedItems)
                {
                    // Same flow as the player item sync, using the game item mapper.
                    GameItem currentItem = EsObjectToGameItemMapper.esObjectToGameItem(updatedItem);
                    if (currentItem != null)
                        parsedUpdatedItems.Add(currentItem);
                    else
                    {
                        Debug.LogWarning("Failed to parse updated item for data: " + (updatedItem == null ? "null" : updatedItem.tostring("   ")));
                    }
                }
            }

            List<string> parsedDeletedItems = null;
            if (deletedItems != null)
                parsedDeletedItems = new List<string>(deletedItems);
            
            return new GameItemSyncResponse(parsedUpdatedItems, parsedDeletedItems);
        }

        public static SettingsSyncResponse BuildSettingsSyncResponse(EsObject p_data)
        {
            if (p_data == null)
            {
                return null;
            }

            EsObject[] updatedItems = p_data.getEsObjectArray(SETTINGS_SYNC_UPDATED_ITEMS, null);
            // Settings deletions arrive as bytes rather than string ids, so the deleted list holds
            // bytes.
            byte[] deletedItems = p_data.getByteArray(SETTINGS_SYNC_DELETED_ITEMS, null);

            List<BaseSettings> parsedUpdatedItems = new List<BaseSettings>();
            if (updatedItems != null)
            {
                foreach (EsObject updatedItem in updatedItems)
                {
                    BaseSettings currentItem = EsObjectToSettingMapper.buildSetting(updatedItem);
                    if (currentItem != null)
                        parsedUpdatedItems.Add(currentItem);
                    else
                    {
                        Debug.LogWarning("Failed to parse updated setting for data: " + (updatedItem == null ? "null" : updatedItem.tostring("   ")));
                    }
                }
            }

            List<byte> parsedDeletedItems = null;
            if (deletedItems != null)
                parsedDeletedItems = new List<byte>(deletedItems);
            
            return new SettingsSyncResponse(parsedUpdatedItems, parsedDeletedItems);
        }

        public static ConfigItemSyncResponse BuildConfigItemSyncResponse(EsObject p_data)
        {
            if (p_data == null)
            {
                return null;
            }

            EsObject[] updatedItems = p_data.getEsObjectArray(CONFIG_ITEM_SYNC_UPDATED_ITEMS, null);
            string[] deletedItems = p_data.getStringArray(CONFIG_ITEM_SYNC_DELETED_ITEMS, null);

            List<ConfigItem> parsedUpdatedItems = new List<ConfigItem>();
            if (updatedItems != null)
            {
                foreach (EsObject updatedItem in updatedItems)
                {
                    // Config entries go through the local type dispatcher instead of a separate
                    // mapper; an unknown type comes back null and is logged and skipped below.
                    ConfigItem currentItem = BuildConfigItem(updatedItem);
                    if (currentItem != null)
                        parsedUpdatedItems.Add(currentItem);
                    else
                    {
                        Debug.LogWarning("Failed to parse updated item for data: " + (updatedItem == null ? "null" : updatedItem.tostring("   ")));
                    }
                }
            }

            List<string> parsedDeletedItems = null;
            if (deletedItems != null)
                parsedDeletedItems = new List<string>(deletedItems);
            
            return new ConfigItemSyncResponse(parsedUpdatedItems, parsedDeletedItems);
        }

        ///<summary>
        /// Method builds concrete config items
        ///</summary>
        private static ConfigItem BuildConfigItem(EsObject p_object)
        {
            ConfigItem item = null;
            // The type byte is cast to the enum without a range check; a value matching none of
            // the three cases leaves item null, which the sync builder logs and drops.
            byte type = p_object.getByte(CONFIG_ITEM_TYPE);
            ConfigItemType typeAsEnum = (ConfigItemType) type;
            switch(typeAsEnum)
            {
                case ConfigItemType.ConfigItem:
                    item = buildConfigItem(p_object, null);
                    break;
                case ConfigItemType.EventItem:
                    item = buildEventItem(p_object, null);
                    break;
                case ConfigItemType.SeasonEventItem:
                    item = new SeasonEventItem();
                    item = buildSeasonEventItem(p_object, null);
                    break;
            }
            // The type is stamped after building, so whichever layer built the item, the result
            // carries the enum the payload named.
            if (item != null)
                item.Type = typeAsEnum;   
            return item;
        }

        private static ConfigItem buildConfigItem(EsObject p_object, ConfigItem itemInstance)
        {
            // A null instance makes a plain ConfigItem; a non-null one is a subclass instance
            // passed down from a more specific builder, which gets the id and name on top of its
            // own fields.
            itemInstance = itemInstance ?? new ConfigItem();
            //Rebuild the necessary fields
            string id = p_object.getString(CONFIG_ITEM_ID);
            string name = p_object.getString(CONFIG_ITEM_NAME);
            itemInstance.ItemId = id;
            itemInstance.ItemName = name;
            return itemInstance;
        }

        private static ConfigItem buildEventItem(EsObject p_object, EventItem itemInstance)
        {
            itemInstance = itemInstance ?? new EventItem();
            // The time ranges are read without a default and then paired up, so an event payload
            // needs a "d" array of even length.
            long[] timeRange = p_object.getLongArray(EVENT_TIME_RANGE_LIST);
            itemInstance.TimeRangeList = BuildTimeRangeList(timeRange);
            // Passing the same instance down lets the base layer add id and name to this EventItem
            // instead of creating a new object.
            return buildConfigItem(p_object, itemInstance);
        }

        private static ConfigItem buildSeasonEventItem(EsObject p_object, SeasonEventItem itemInstance)
        {
            itemInstance = itemInstance ?? new SeasonEventItem();
            string[] eventItemList = p_object.getStringArray(SEASON_EVENT_ITEMS);
            // Duplicate event ids collapse into one entry in the set, and the HashSet constructor
            // throws if the array is null, so "e" must be present.
            itemInstance.EventItemIds = new HashSet<string>(eventItemList);
            itemInstance.EventDailyItemId = p_object.getString(SEASON_EVENT_DAILY_ITEM);
            string[] lockboxIdArray = p_object.getStringArray(SEASON_EVENT_LOCKBOX_ITEM, null);
            // The lockbox list starts empty and is replaced only when "h" is present, so it is
            // never null after this step.
            itemInstance.EventLockboxItemIds = new List<string>();
            
            if(lockboxIdArray != null)
                itemInstance.EventLockboxItemIds = new List<string>(lockboxIdArray);
                
            long[] displayDate = p_object.getLongArray(SEASON_EVENT_DISPLAY_DATE, null);
            // Dates are set only when "i" is present, and then its first two entries become start
            // and end, so a present array needs at least two values.
            if (displayDate != null)
            {
                itemInstance.DisplayStartDate = displayDate[0];
                itemInstance.DisplayEndDate = displayDate[1];
            }

            itemInstance.SeasonEventColor = p_object.getInteger(SEASON_EVENT_COLOR, 0);
            itemInstance.SeasonEventColorSecondary = p_object.getInteger(SEASON_EVENT_COLOR_SECONDARY, 0);
            // A missing template falls back to Standard; missing colours fall back
            // to 0.
            itemInstance.UITemplate = (SeasonEventUITemplate) p_object.getInteger(SEASON_EVENT_UI_TEMPLATE, (int)SeasonEventUITemplate.Standard);
            // The price model id is read without a default, unlike the colours and template above.
            itemInstance.PriceModelId = p_object.getShort(SEASON_EVENT_PRICE_MODEL);
            // Season fields are filled first, then the same instance goes through the event and
            // base layers, so one SeasonEventItem ends up with the fields of all three layers.
            return buildEventItem(p_object, itemInstance);
        }

        /// <summary> Transforms the raw string of time range pairs from the server into a collection of KeyValuePairs </summary>
        private static HashSet<KeyValuePair<long, long>> BuildTimeRangeList(long[] p_timeRangeArray)
        {
            HashSet<KeyValuePair<long, long>> list = new HashSet<KeyValuePair<long, long>>();
            // Reads the array two values at a time: [10, 20, 30, 40] becomes the pairs (10, 20)
            // and (30, 40). An odd length throws on the last i + 1, and repeated pairs collapse
            // into one in the set.
            for (int i = 0; i < p_timeRangeArray.Length; i += 2)
            {
                KeyValuePair<long, long> pair = new KeyValuePair<long, long>(p_timeRangeArray[i], p_timeRangeArray[i + 1]);
                list.Add(pair);
            }
            return list;
        }
    }
}
