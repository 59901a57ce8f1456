/*
 * Turns settings objects received as ElectroServer EsObjects into typed settings models. The
 * single public entry point, buildSetting, reads a type byte from each object and hands the object
 * to one private builder per setting type. Each builder reads fields by the short letter keys held
 * in the nested MappingConstants class, and several descend into nested EsObject arrays through
 * their own helpers. The class keeps no state: every method is static and each call builds fresh
 * collections. The price model and level gate builders decode bit-packed parallel arrays by
 * walking running indexes through them in order.
 */
using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.settings.eventInfo;
using com.branevia.ballistic.model.settings.eventInfo.tournament;
using com.branevia.ballistic.model.settings.marketing;
using com.branevia.ballistic.model.settings.serverMapConfiguration;
using com.branevia.ballistic.model.settings.eventInfo.tournament.prize;
using com.branevia.ballistic.model.settings.pricemodel;
using com.branevia.ballistic.model.settings.levelgate;

namespace com.branevia.platform.business.mapping
{
	/// <summary>
	/// Holds only static builders; the public constructor is empty, so callers use buildSetting
	/// without needing an instance.
	/// </summary>
	public class EsObjectToSettingMapper
	{
		/// <summary>
		/// Wire keys for every setting layout. Each key is scoped to the EsObject it is read from,
		/// so the same letter serves different fields in different setting types or nested entries.
		/// For example, "b" is the XP curve array in one setting type and the league info array in
		/// another. A changed letter must still match the sender for that one layout only.
		/// </summary>
		private class MappingConstants
		{
			/// <summary>
			/// Read from the top-level object of every setting to pick its builder; inner entries
			/// reuse "a" for their own first field.
			/// </summary>
			public const string SETTING_TYPE = "a";

			public const string XP_PER_LEVEL = "b";

			public const string SKILL_COST_LIST = "b";

			public const string SKILL_POSITION = "a";

			public const string SKILL_COST = "b";

			public const string LEAGUE_INFO = "b";

			public const string LEAGUE_NAME = "b";
			
			public const string LEAGUE_MAX_RATING = "c";

			public const string DAILY_BONUS_VALUE = "b";

			public const string DAILY_BONUS_RESET_TIME = "c";

			public const string CREDIT_BOOST_MULTIPLIER = "d";

			public const string XP_BOOST_MULTIPLIER = "e";

			public const string LEVEL_BRACKET_UPPER_LIMITS = "b";

			public const string MATCHMAKING_NOOB_PROTECTION = "b";

			public const string MATCHMAKING_NOOB_PROTECTION_MAX_XP = "c";

			public const string GENERAL_PROFANITY_FILTER_ENABLED = "b";

			public const string GENERAL_SPEED_HACK_DETECTION = "c";

			public const string GENERAL_CHAT_ENABLED = "d";

			public const string GENERAL_PAYWALL_ENABLED = "e";
			
			/// <summary>
			/// Names a nested EsObject. GENERAL_AFK_ACTIVE and GENERAL_AFK_TIMEOUT are read from
			/// that nested object, not from the general settings object, which is why they can
			/// share letters with its other keys.
			/// </summary>
			public const string GENERAL_AFK_INFO = "f";
			
			public const string GENERAL_AFK_ACTIVE = "a";
			
			public const string GENERAL_AFK_TIMEOUT = "b";
			
			public const string GENERAL_PING_LIMIT = "g";
			
			// ============================

			public const string EMPTY_GAME_ACTIVE = "b";

			public const string EMPTY_GAME_TIMEOUT = "c";

			public const string EMPTY_GAME_MIN_PLAYERS = "d";

			public const string EMPTY_GAME_TIME_BEFORE_START_CHECKING = "e";

			public const string EMPTY_GAME_AUTO_CLOSE_ROOM = "f";

			// ============================

			public const string EVENT_LIST = "b";
			
			/// <summary>
			/// Keys from here through the prize keys are read from each entry of the event list, or
			/// from entries nested inside it, not from the top-level setting object.
			/// </summary>
			public const string EVENT_TYPE = "a";

			public const string EVENT_UNIQUE_IDENTIFIER = "h";

			public const string EVENT_TIME_RANGE_LIST = "b";

			public const string EVENT_TIME_RANGE_ENTRY_REGION = "a";

			public const string EVENT_TIME_RANGE_ENTRY_START_TIME = "b";

			public const string EVENT_TIME_RANGE_ENTRY_END_TIME = "c";

			public const string EVENT_HERO_LIST = "c";

			public const string EVENT_HERO_CLASS_ENTRY = "a";

			public const string EVENT_GAME_MODE_GAME_MAP_LIST = "d";

			public const string EVENT_GAME_MODE_ENTRY = "a";

			public const string EVENT_GAME_MAP_ENTRY = "b";

			public const string EVENT_LEVEL_RANGE_LIST = "e";

			public const string EVENT_BOTTOM_LEVEL_RANGE = "a";

			public const string EVENT_TOP_LEVEL_RANGE = "b";

			public const string EVENT_RATING_RANGE_LIST = "f";
			
			public const string EVENT_BOTTOM_RATING_RANGE = "a";
			
			public const string EVENT_TOP_RATING_RANGE = "b";

			public const string EVENT_TOURNAMENT_PRIZE_LIST = "g";

			public const string EVENT_TOURNAMENT_PRIZE_TYPE = "a";

			public const string EVENT_TOURNAMENT_PRIZE_VALUE = "b";

			// ============================

			public const string MAP_LIST = "l";

			/// <summary>
			/// MAP_LIST is read from the top-level object, while MAP_ENUM and the keys after it are
			/// read from each map entry.
			/// </summary>
			public const string MAP_ENUM = "m";
			
			public const string MAP_SCENE_NAME = "b";

			public const string MAP_STATE = "c";

			public const string MAP_AVAILABLE_REGIONS = "d";
			
			public const string MAP_AVAILABLE_GAME_MODES = "e";
			
			public const string MAP_MAX_PLAYERS = "f";
			
			// ============================

			public const string WEAPON_BONUS_INFO = "b";
			
			public const string WEAPON_BONUS_ENTRY_KEY = "a";
			
			public const string WEAPON_BONUS_ENTRY_VALUE = "b";

			// ============================

			public const string PRICE_MODEL_ENTRIES = "b";
			
			public const string PRICE_MODEL_PURCHASE_OPTION_ENTRIES = "c";
			
			public const string PRICE_MODEL_CURRENCY_ENTRIES = "d";
			
			public const string PRICE_MODEL_PRICE_ENTRIES = "e";

			// ============================

			public const string LEVEL_GATE_ENTRIES = "b";
			
			public const string LEVEL_GATE_GATE_ENTRIES = "c";

			// ============================

			public const string MARKETING_TAG_IDS = "b";
			
			public const string MARKETING_TAG_KEYS = "c";

			// ============================

			public const string BANNER_LOCATION = "b";
			
			public const string BANNER_IMAGE = "c";

			// ============================

			public const string PWF_ENABLED = "b";
			
			public const string PWF_CROSS_REGION_INVITE = "c";
			
			public const string PWF_MAX_PLAYERS_PER_PARTY = "d";

			// ============================
			
			public const string SPEED_HACK_ERROR_MARGIN = "b";

			public const string SPEED_HACK_VALIDATION_WINDOW_SIZE = "c";

			public const string SPEED_HACK_OUTLIER_PRUNING_THRESHOLD = "d";

			public const string PACKET_COUNTING_TIME_WINDOW = "e";

			public const string TOO_LITTLE_PACKETS_ERROR_MARGIN = "f";

			public const string TOO_MANY_PACKETS_ERROR_MARGIN = "g";

			public const string HIT_EVENT_DISTANCE_THRESHOLD = "h";
		}

        public EsObjectToSettingMapper()
        {
        }

        /// <summary>
        /// Reads the nested AFK object. The active flag defaults to false when absent, while the
        /// timeout is read without a default.
        /// </summary>
        private static AFKSettings buildAFKSettings(EsObject data)
        {
            bool active = data.getBoolean(MappingConstants.GENERAL_AFK_ACTIVE, false);
            
            int timeout = data.getInteger(MappingConstants.GENERAL_AFK_TIMEOUT);
            
            return new AFKSettings(active, timeout);
        }
        
		/// <summary>
		/// Dispatches on the type byte under SETTING_TYPE to the matching builder. A null object
		/// returns null, and so does a type byte that matches none of the listed SettingType
		/// values. Callers must therefore expect null for unhandled setting types; the price model
		/// and level gate builders can also return null themselves on invalid data.
		/// </summary>
		public static BaseSettings buildSetting(EsObject settings)
		{
			if (settings == null)
			{
				return null;
			}

			switch (settings.getByte(MappingConstants.SETTING_TYPE))
			{
				case (byte)SettingType.Matchmaking:
					return buildMatchmakingSettings(settings);

				case (byte)SettingType.General:
					return buildGeneralSettings(settings);

				case (byte)SettingType.HeroXPCurve:
					return buildHeroXPCurveSettings(settings);

				case (byte)SettingType.SkillCost:
					return buildSkillCostSettings(settings);

				case (byte)SettingType.League:
					return buildLeagueSettings(settings);

				case (byte)SettingType.Bonus:
					return buildBonusSettings(settings);

				case (byte)SettingType.LevelBracket:
					return buildLevelBracketSettings(settings);

				case (byte)SettingType.EmptyGame:
					return buildEmptyGameSettings(settings);

				case (byte)SettingType.EventInfo:
					return buildEventSettings(settings);

				case (byte)SettingType.ServerMapInfo:
					return buildServerMapSettings(settings);

				case (byte)SettingType.WeaponInfo:
					return buildWeaponInfoSettings(settings);

				case (byte)SettingType.PriceModelV2:
					return buildPriceModelV2Settings(settings);

				case (byte)SettingType.LevelGate:
					return buildLevelGateSettings(settings);

				case (byte)SettingType.MarketingTag:
					return buildMarketingTagSettings(settings);

				case (byte)SettingType.BannerSetting:
					return buildBannerSettings(settings);

				case (byte) SettingType.PlayWithFriends:
					return buildPlayWithFriendsSettings(settings);

				case (byte) SettingType.CheatDetection:
					return buildCheatDetectionSettings(settings);

				default:
					return null;
			}
		}

		/// <summary>
		/// Every cheat detection value has a fallback, so an object carrying only the type byte
		/// still yields a full set. The fallbacks are: error margin 0.03, window size 10, pruning
		/// threshold 0.05, packet window 7, too-few margin 1, too-many margin 0.3 and hit distance
		/// threshold 0.3.
		/// </summary>
		private static CheatDetectionSettings buildCheatDetectionSettings(EsObject data)
		{
			return new CheatDetectionSettings(
				data.getFloat(MappingConstants.SPEED_HACK_ERROR_MARGIN, 0.03f),
				data.getInteger(MappingConstants.SPEED_HACK_VALIDATION_WINDOW_SIZE, 10),
				data.getFloat(MappingConstants.SPEED_HACK_OUTLIER_PRUNING_THRESHOLD, 0.05f),
				data.getFloat(MappingConstants.PACKET_COUNTING_TIME_WINDOW, 7f),
				data.getFloat(MappingConstants.TOO_LITTLE_PACKETS_ERROR_MARGIN, 1f),
				data.getFloat(MappingConstants.TOO_MANY_PACKETS_ERROR_MARGIN, 0.3f),
				data.getFloat(MappingConstants.HIT_EVENT_DISTANCE_THRESHOLD, 0.3f)
			);
		}

		/// <summary>
		/// Missing flags default to false and a missing party size defaults to 0.
		/// </summary>
		private static PlayWithFriendsSettings buildPlayWithFriendsSettings(EsObject data)
		{
			return new PlayWithFriendsSettings(
				data.getBoolean(MappingConstants.PWF_ENABLED, false),
				data.getBoolean(MappingConstants.PWF_CROSS_REGION_INVITE, false),
				data.getInteger(MappingConstants.PWF_MAX_PLAYERS_PER_PARTY, 0)
				);
		}

		/// <summary>
		/// Pairs two parallel arrays by index into banners, casting each location byte straight to
		/// BannerLocation. Pairing only runs when both arrays exist and have equal length;
		/// otherwise the result is an empty BannerSettings rather than null. For example, two
		/// locations and two images give two banners, while two locations and three images give
		/// none.
		/// </summary>
		private static BannerSettings buildBannerSettings(EsObject data)
		{
			byte[] locationArray = data.getByteArray(MappingConstants.BANNER_LOCATION, null);

			string[] imageArray = data.getStringArray (MappingConstants.BANNER_IMAGE, null);
			
			BannerSettings settings = new BannerSettings();
			
			if (locationArray != null && imageArray != null && locationArray.Length == imageArray.Length)
			{
				for (int i = 0; i < locationArray.Length; i++)
				{
					settings.AddBanner(new DynamicBanner((BannerLocation) locationArray[i], imageArray[i]));
				}
			}

			return settings;
		}

		/// <summary>
		/// Pairs tag ids with tag keys by index. When either array is missing or the lengths
		/// differ, the list stays null and MarketingTagSettings receives null rather than an empty
		/// list. When the arrays match, pairs with an empty key or a negative id are dropped, so
		/// ids {3, -1} with keys {"x", "y"} yield one tag.
		/// </summary>
		private static MarketingTagSettings buildMarketingTagSettings(EsObject data)
		{
			short[] idArray = data.getShortArray (MappingConstants.MARKETING_TAG_IDS, null);

			string[] tagArray = data.getStringArray (MappingConstants.MARKETING_TAG_KEYS, null);

			List<MarketingTag> settings = null;
			
			if (idArray != null && tagArray != null && idArray.Length == tagArray.Length)
			{
				settings = new List<MarketingTag>();
				
				for (int i = 0; i < idArray.Length; i++)
				{
					if (!string.IsNullOrEmpty(tagArray[i]) && idArray[i] >= 0)
					{
						settings.Add(new MarketingTag(idArray[i],tagArray[i]));
					}
				}
			}


			return new MarketingTagSettings(settings);
		}
		
		/// <summary>
		/// Noob protection defaults to off, with a max XP of 0, when its keys are absent.
		/// </summary>
		private static MatchmakingSettings buildMatchmakingSettings(EsObject data)
		{
			bool isNoobProtectionEnabled = data.getBoolean(MappingConstants.MATCHMAKING_NOOB_PROTECTION, false);

			int noobProtectionMaxXP = data.getInteger(MappingConstants.MATCHMAKING_NOOB_PROTECTION_MAX_XP, 0);

			return new MatchmakingSettings(isNoobProtectionEnabled, noobProtectionMaxXP);
		}

		/// <summary>
		/// Reads the four flags with false defaults and the ping limit with -1 when absent. The
		/// constructor takes them in a different order from the reads (chat, paywall, speed hack,
		/// profanity, AFK, ping), so any reordering must keep the arguments matched by meaning.
		/// </summary>
		private static GeneralSettings buildGeneralSettings(EsObject data)
		{
			bool profanityFilterEnabled = data.getBoolean(MappingConstants.GENERAL_PROFANITY_FILTER_ENABLED, false);

			bool speedHackDetectionEnabled = data.getBoolean(MappingConstants.GENERAL_SPEED_HACK_DETECTION, false);

			bool chatEnabled = data.getBoolean(MappingConstants.GENERAL_CHAT_ENABLED, false);

			bool paywallEnabled = data.getBoolean(MappingConstants.GENERAL_PAYWALL_ENABLED, false);
			
			// The AFK fields come from a nested object and are built by buildAFKSettings.
			AFKSettings afkInfo = buildAFKSettings(data.getEsObject(MappingConstants.GENERAL_AFK_INFO));
			
			int pingLimit = data.getInteger(MappingConstants.GENERAL_PING_LIMIT, -1);
			
			return new GeneralSettings(chatEnabled, paywallEnabled, speedHackDetectionEnabled, profanityFilterEnabled, afkInfo, pingLimit);
		}
		
		/// <summary>
		/// Passes the array under the XP key straight through, with no default and no check on
		/// length or order.
		/// </summary>
		private static HeroXPCurveSettings buildHeroXPCurveSettings(EsObject data)
		{
			int[] xpPerLevel = data.getIntegerArray (MappingConstants.XP_PER_LEVEL);

			return new HeroXPCurveSettings(xpPerLevel);
		}

		/// <summary>
		/// Builds a skill position to cost map from an array of pair objects. The indexer is used
		/// rather than Add, so a repeated position keeps the cost from its last pair instead of
		/// throwing.
		/// </summary>
		private static SkillCostSettings buildSkillCostSettings(EsObject data)
		{
			Dictionary<int, int> skillCost = new Dictionary<int, int>();

			EsObject[] pair = data.getEsObjectArray(MappingConstants.SKILL_COST_LIST);
			
			for (int i = 0; i < pair.Length; i++)
			{
				skillCost [pair [i].getInteger (MappingConstants.SKILL_POSITION)] = pair [i].getInteger (MappingConstants.SKILL_COST);
			}

			return new SkillCostSettings(skillCost);
		}

		/// <summary>
		/// Builds one LeagueInfo per entry, keeping the array order. Each entry contributes only
		/// its max rating, and the name is set to an empty string.
		/// </summary>
		private static LeagueSettings buildLeagueSettings(EsObject data)
		{
			EsObject[] infoListESO = data.getEsObjectArray (MappingConstants.LEAGUE_INFO);
			
			LeagueInfo[] infoList = new LeagueInfo[infoListESO.Length];
			
			for (int i = 0; i < infoListESO.Length; i++)
			{
				infoList[i] = buildLeagueInfo(infoListESO[i]);
			}
			
			return new LeagueSettings(infoList);
		}

		/// <summary>
		/// Passes the upper limit array through unchanged.
		/// </summary>
		private static LevelBracketSettings buildLevelBracketSettings(EsObject data)
		{
			return new LevelBracketSettings(data.getIntegerArray(MappingConstants.LEVEL_BRACKET_UPPER_LIMITS));
		}

		private static LeagueInfo buildLeagueInfo(EsObject data)
		{
			int maxRating = data.getInteger (MappingConstants.LEAGUE_MAX_RATING);
			
			return new LeagueInfo(maxRating, String.Empty);
		}

		/// <summary>
		/// Reads all four values without defaults.
		/// </summary>
		private static BonusSettings buildBonusSettings(EsObject data)
		{
			int dailyBonusValue = data.getInteger(MappingConstants.DAILY_BONUS_VALUE);

			int dailyBonusResetTime = data.getInteger(MappingConstants.DAILY_BONUS_RESET_TIME);

			float xpMultiplier = data.getFloat(MappingConstants.CREDIT_BOOST_MULTIPLIER);

			float creditMultiplier = data.getFloat(MappingConstants.XP_BOOST_MULTIPLIER);

			return new BonusSettings(dailyBonusValue, dailyBonusResetTime, xpMultiplier, creditMultiplier);
		}

		/// <summary>
		/// Reads all five values without defaults. The constructor order (start delay, timeout, min
		/// players, active, auto close) differs from the read order. The minimum player count is
		/// read as a byte, so it stays within 0 to 255.
		/// </summary>
		private static EmptyGameSettings buildEmptyGameSettings(EsObject data)
		{
			bool active = data.getBoolean(MappingConstants.EMPTY_GAME_ACTIVE);

			int timeout = data.getInteger(MappingConstants.EMPTY_GAME_TIMEOUT);

			byte minPlayersToStart = data.getByte(MappingConstants.EMPTY_GAME_MIN_PLAYERS);

			int timeBeforeStartChecking = data.getInteger(MappingConstants.EMPTY_GAME_TIME_BEFORE_START_CHECKING);

			bool autoCloseRoom = data.getBoolean(MappingConstants.EMPTY_GAME_AUTO_CLOSE_ROOM);

			return new EmptyGameSettings(timeBeforeStartChecking, timeout, minPlayersToStart, active, autoCloseRoom);
		}
		/// <summary>
		/// Wraps the filtered event list built by buildEventInfoList.
		/// </summary>
		private static EventSettings buildEventSettings(EsObject data)
		{
			List<EventInfo> eventInfoList = buildEventInfoList(data.getEsObjectArray(MappingConstants.EVENT_LIST));

			return new EventSettings(eventInfoList);
		}

		/// <summary>
		/// Builds each event entry in order and skips any that buildEventInfo returns null for.
		/// Events of unsupported types therefore disappear from the list instead of leaving gaps.
		/// </summary>
		private static List<EventInfo> buildEventInfoList(EsObject[] data)
		{
			List<EventInfo> eventInfoList = new List<EventInfo>();

			for (int i = 0; i < data.Length; i++)
			{
				EventInfo infoObject = buildEventInfo(data[i]);
				if (infoObject != null)
				{
					eventInfoList.Add(infoObject);
				}
			}

			return eventInfoList;
		}

		/// <summary>
		/// Only the Tournament event type is built; every other type byte returns null, and the
		/// caller drops it.
		/// </summary>
		private static EventInfo buildEventInfo(EsObject data)
		{
			EventInfoType eventType = (EventInfoType)data.getByte(MappingConstants.EVENT_TYPE);

			switch (eventType)
			{
				case EventInfoType.Tournament:
					return buildTournamentEventInfo(data);
				default:
					return null;
			}
		}

		/// <summary>
		/// Builds a tournament from its entry, with the unique id falling back to 0. The hero and
		/// game-mode/map arrays are read unconditionally. The level range, rating range, prize and
		/// time range arrays are read only when their key exists; otherwise they stay as empty
		/// lists, so the event always receives non-null lists for those four.
		/// </summary>
		private static TournamentEvent buildTournamentEventInfo(EsObject data)
		{
			int uid = data.getInteger(MappingConstants.EVENT_UNIQUE_IDENTIFIER, 0);
			
			//hero list
			List<HeroClass> availableHeroList = getAvailableHeroList(data.getEsObjectArray(MappingConstants.EVENT_HERO_LIST));

			//game modes/maps list
			List<GameModeGameMapEntry> gameModeGameMapList = getGameModeGameMapList(data.getEsObjectArray(MappingConstants.EVENT_GAME_MODE_GAME_MAP_LIST));

			//level range list
			List<LevelRangeEntry> levelRangeList = new List<LevelRangeEntry>();
			if (data.variableExists(MappingConstants.EVENT_LEVEL_RANGE_LIST))
			{
				levelRangeList = getLevelRangeList(data.getEsObjectArray(MappingConstants.EVENT_LEVEL_RANGE_LIST));
			}

			//rating range list
			List<RatingRangeEntry> ratingRangeList = new List<RatingRangeEntry>();
			if (data.variableExists(MappingConstants.EVENT_RATING_RANGE_LIST))
			{
				ratingRangeList = getRatingRangeList(data.getEsObjectArray(MappingConstants.EVENT_RATING_RANGE_LIST));
			}

			//prizes list
			List<ITournamentPrizeEntry> prizeList = new List<ITournamentPrizeEntry>();
			if (data.variableExists(MappingConstants.EVENT_TOURNAMENT_PRIZE_LIST))
			{
				prizeList = getTournamentPrizeList(data.getEsObjectArray(MappingConstants.EVENT_TOURNAMENT_PRIZE_LIST));
			}

			//time range list
			List<TimeRangeEntry> timeRangeList = new List<TimeRangeEntry>();
			if (data.variableExists(MappingConstants.EVENT_TIME_RANGE_LIST))
			{
				timeRangeList = getTimeRangeList(data.getEsObjectArray(MappingConstants.EVENT_TIME_RANGE_LIST));
			}
			// The constructor takes the unique id after the prize list and the time ranges last,
			// not in the order they were read.
			return new TournamentEvent(availableHeroList, gameModeGameMapList, levelRangeList, ratingRangeList, prizeList, uid, timeRangeList);
		}

		/// <summary>
		/// Casts each entry's integer under the hero class key to HeroClass, keeping order and
		/// duplicates.
		/// </summary>
		private static List<HeroClass> getAvailableHeroList(EsObject[] data)
		{
			List<HeroClass> availableHeroList = new List<HeroClass>();
			for (int i = 0; i < data.Length; i++)
			{
				HeroClass heroType = (HeroClass) data[i].getInteger(MappingConstants.EVENT_HERO_CLASS_ENTRY);
				availableHeroList.Add(heroType);
			}
			
			return availableHeroList;
		}
		
		/// <summary>
		/// Each entry yields one mode/map pair from two byte fields cast to their enums. Pairs are
		/// kept in order, and duplicates are not merged.
		/// </summary>
		private static List<GameModeGameMapEntry> getGameModeGameMapList(EsObject[] data)
		{
			List<GameModeGameMapEntry> gameModeGameMapList = new List<GameModeGameMapEntry>();
			for (int i = 0; i < data.Length; i++)
			{
				GameModeType gameModeType = (GameModeType) data[i].getByte(MappingConstants.EVENT_GAME_MODE_ENTRY);
				GameMap gameMapType = (GameMap) data[i].getByte(MappingConstants.EVENT_GAME_MAP_ENTRY);

				GameModeGameMapEntry entry = new GameModeGameMapEntry(gameModeType, gameMapType);
				gameModeGameMapList.Add(entry);
			}
			
			return gameModeGameMapList;
		}
		
		/// <summary>
		/// Copies each bottom/top level pair into an entry without checking that bottom does not
		/// exceed top.
		/// </summary>
		private static List<LevelRangeEntry> getLevelRangeList(EsObject[] data)
		{
			List<LevelRangeEntry> levelRangeList = new List<LevelRangeEntry>();
			for (int i = 0; i < data.Length; i++)
			{
				int bottomLevel = data[i].getInteger(MappingConstants.EVENT_BOTTOM_LEVEL_RANGE);
				int topLevel = data[i].getInteger(MappingConstants.EVENT_TOP_LEVEL_RANGE);

				LevelRangeEntry entry = new LevelRangeEntry(bottomLevel, topLevel);
				levelRangeList.Add(entry);
			}
			
			return levelRangeList;
		}

		/// <summary>
		/// Same shape as the level ranges, but read from the rating keys.
		/// </summary>
		private static List<RatingRangeEntry> getRatingRangeList(EsObject[] data)
		{
			List<RatingRangeEntry> ratingRangeList = new List<RatingRangeEntry>();
			for (int i = 0; i < data.Length; i++)
			{
				int bottomRating = data[i].getInteger(MappingConstants.EVENT_BOTTOM_RATING_RANGE);
				int topLevel = data[i].getInteger(MappingConstants.EVENT_TOP_RATING_RANGE);
				
				RatingRangeEntry entry = new RatingRangeEntry(bottomRating, topLevel);
				ratingRangeList.Add(entry);
			}
			
			return ratingRangeList;
		}
		
		/// <summary>
		/// The prize type byte decides how the shared value key is read: as a string for ITEM, and
		/// as an integer for either credits or points. Entries of any other type are skipped
		/// without error, so the list can be shorter than the array.
		/// </summary>
		private static List<ITournamentPrizeEntry> getTournamentPrizeList(EsObject[] data)
		{
			List<ITournamentPrizeEntry> prizeList = new List<ITournamentPrizeEntry>();
			for (int i = 0; i < data.Length; i++)
			{
				TournamentPrizeType prizeType = (TournamentPrizeType) data[i].getByte(MappingConstants.EVENT_TOURNAMENT_PRIZE_TYPE);
				
				switch (prizeType)
				{
					case TournamentPrizeType.ITEM:
				
						TournamentItemPrizeEntry itemPrize = new TournamentItemPrizeEntry(data[i].getString(MappingConstants.EVENT_TOURNAMENT_PRIZE_VALUE));
						prizeList.Add(itemPrize);
						break;
					
					case TournamentPrizeType.BALLISTIC_CREDITS:
						
						TournamentBallisticCreditsPrizeEntry bcPrize = new TournamentBallisticCreditsPrizeEntry(data[i].getInteger(MappingConstants.EVENT_TOURNAMENT_PRIZE_VALUE));
						prizeList.Add(bcPrize);
						break;

					case TournamentPrizeType.BALLISTIC_POINTS:
				
						TournamentBallisticPointsPrizeEntry bpPrize = new TournamentBallisticPointsPrizeEntry(data[i].getInteger(MappingConstants.EVENT_TOURNAMENT_PRIZE_VALUE));
						prizeList.Add(bpPrize);
						break;
				}
			}
			
			return prizeList;
		}
		
		
		/// <summary>
		/// Reads a region string plus start and end longs per entry. The values are passed on as
		/// read, with no unit conversion or ordering check.
		/// </summary>
		private static List<TimeRangeEntry> getTimeRangeList(EsObject[] data)
		{
			List<TimeRangeEntry> timeRangeList = new List<TimeRangeEntry>();
			for (int i = 0; i < data.Length; i++)
			{
				string timeZone = data[i].getString(MappingConstants.EVENT_TIME_RANGE_ENTRY_REGION);
				long startTime = data[i].getLong(MappingConstants.EVENT_TIME_RANGE_ENTRY_START_TIME);
				long endTime = data[i].getLong(MappingConstants.EVENT_TIME_RANGE_ENTRY_END_TIME);
				
				TimeRangeEntry entry = new TimeRangeEntry(timeZone, startTime, endTime);
				timeRangeList.Add(entry);
			}
			
			return timeRangeList;
		}

		/// <summary>
		/// Builds the map configuration list from the array under MAP_LIST.
		/// </summary>
		private static ServerMapConfigurationSettings buildServerMapSettings(EsObject data)
		{
			List<ServerMapConfigurationEntry> mapList = buildServerMapSettingsList(data.getEsObjectArray(MappingConstants.MAP_LIST));
			
			return new ServerMapConfigurationSettings(mapList);
		}

		private static List<ServerMapConfigurationEntry> buildServerMapSettingsList(EsObject[] data)
		{
			List<ServerMapConfigurationEntry> mapList = new List<ServerMapConfigurationEntry>();
			for (int i = 0; i < data.Length; i++)
			{
				// The map id is read as an integer and narrowed to byte before the enum cast, so
				// only its low 8 bits count: 258 becomes 2.
				GameMap map = (GameMap) (byte) data[i].getInteger(MappingConstants.MAP_ENUM);

				string sceneName = data[i].getString(MappingConstants.MAP_SCENE_NAME);
			
				MapState state = (MapState) (data[i].getByte(MappingConstants.MAP_STATE));
				
				// Game modes arrive as integers and go through the same byte narrowing, giving one
				// GameModeType per element in array order.
				int[] availableGameModes = data[i].getIntegerArray(MappingConstants.MAP_AVAILABLE_GAME_MODES);
				
				List<GameModeType> availableGameModesArray = new List<GameModeType>();
				
				for (int j = 0; j < availableGameModes.Length; j++)
				{
					availableGameModesArray.Add((GameModeType) (byte) availableGameModes[j]);
				}
				
				int maxPlayers = data[i].getInteger(MappingConstants.MAP_MAX_PLAYERS);
				
				ServerMapConfigurationEntry entry = new ServerMapConfigurationEntry(map, sceneName, state, availableGameModesArray, maxPlayers);
				mapList.Add(entry);
			}
			
			return mapList;
		}

		/// <summary>
		/// Builds a boost type to value dictionary. Both a missing key and a null array give an
		/// empty dictionary. Dictionary.Add throws ArgumentException on a repeated boost type, so
		/// each type may appear only once per array.
		/// </summary>
		private static WeaponInfoSettings buildWeaponInfoSettings(EsObject data)
		{
			Dictionary<WeaponBoost.Type, float> weaponBonusInfo = new Dictionary<WeaponBoost.Type, float>();

			if (data.variableExists(MappingConstants.WEAPON_BONUS_INFO))
			{
				EsObject[] weaponBonusInfoEsObjectList = data.getEsObjectArray(MappingConstants.WEAPON_BONUS_INFO, null);

				if (weaponBonusInfoEsObjectList != null)
				{
					for (int i = 0; i < weaponBonusInfoEsObjectList.Length; i++)
					{
						WeaponBoost.Type key = (WeaponBoost.Type)weaponBonusInfoEsObjectList[i].getInteger(MappingConstants.WEAPON_BONUS_ENTRY_KEY);
						float value = weaponBonusInfoEsObjectList[i].getFloat(MappingConstants.WEAPON_BONUS_ENTRY_VALUE);
						weaponBonusInfo.Add(key, value);
					}
				}
			}

			return new WeaponInfoSettings(weaponBonusInfo);
		}

		/// <summary>
		/// Decodes four flat parallel arrays into a price model per item. The first array holds one
		/// packed word per item, saying how many of the next purchase option words belong to it.
		/// Each option word says how many of the next currency shorts belong to it, and each
		/// currency short says how many of the next prices belong to it. Running indexes carry
		/// across all items, so the sender must lay out nested data in exactly item order.
		/// </summary>
		private static PriceModelV2Settings buildPriceModelV2Settings(EsObject settings)
		{
			int[] priceModelEntries = null;
			int[] pricePurchaseOptionModelEntries = null;
			short[] priceCurrencyEntries = null;
			int[] priceEntries = null;

			// A null settings object is handled here as well and falls through to the error path
			// below.
			if (settings != null)
			{
				priceModelEntries = settings.getIntegerArray(MappingConstants.PRICE_MODEL_ENTRIES, null);
				pricePurchaseOptionModelEntries = settings.getIntegerArray(MappingConstants.PRICE_MODEL_PURCHASE_OPTION_ENTRIES, null);
				priceCurrencyEntries = settings.getShortArray(MappingConstants.PRICE_MODEL_CURRENCY_ENTRIES, null);
				priceEntries = settings.getIntegerArray(MappingConstants.PRICE_MODEL_PRICE_ENTRIES, null);
			}

			// If any of the four arrays is missing, the whole setting is rejected. An error with a
			// dump of the object is logged and null is returned, rather than a partial model.
			if (priceModelEntries == null ||
			    pricePurchaseOptionModelEntries == null ||
			    priceCurrencyEntries == null ||
			    priceEntries == null)
			{
				UnityEngine.Debug.LogError("EsObjectToSettingsMapper::buildPriceModelV2Settings(settings=" + 
				                           (settings == null ? "null" : settings.tostring("   ")) +
				                           "): Invalid price model settings received from server.");
				return null; 
			}

			// Parse Dictionary-lized data structure
			Dictionary<int, PriceModelV2> priceModels = new Dictionary<int, PriceModelV2>();
			// These three cursors persist across every pass of the outer loop. Each moves forward
			// by a declared count after its group is read.
			int purchaseOptionIndex = 0;
			int currencyIndex = 0;
			int priceIndex = 0;
			for (int priceModelIndex = 0; priceModelIndex < priceModelEntries.Length; priceModelIndex++)
			{
				// priceModelEntries encoding:
				//    unsigned integer:  32 bits
				//    xxxx xxxx xxxx xxxx yyyy yyyy zzzz zzzz
				// x  uint16_t - Item Global Unique ID
				// y  uint8_t  - number of packed purchase option data for the priceModelIndex
				// z  uint8_t  - reserved
				int itemId = priceModelEntries[priceModelIndex] >> 16;
				// For example, an entry of 0x00050200 gives item id 5, two purchase options and a
				// reserved value of 0.
				int purchaseOptionCount = (priceModelEntries[priceModelIndex] >> 8) & 0xFF;
				int reserved = priceModelEntries[priceModelIndex] & 0xFF;
				List<PurchaseOption> purchaseOptions = new List<PurchaseOption>();
				// Stops at the declared count or at the end of the option array, whichever comes
				// first, so a short array gives fewer options instead of an exception.
				for (int purchaseOptionEntryIndex = purchaseOptionIndex; purchaseOptionEntryIndex < purchaseOptionIndex + purchaseOptionCount && purchaseOptionEntryIndex < pricePurchaseOptionModelEntries.Length; purchaseOptionEntryIndex++)
				{
					// pricePurchaseOptionModelEntries encoding:
					//   unsigned integer:  32 bits
					//   xxxx xxxx xxxx xxxx yyyy yyyy zzzz zzzz
					// x  Period Mode
					// y  uint8_t  - Period Value
					// z  uint8_t  - number of packed currency data for that specific Period Model
					PeriodMode purchaseOptionMode = (PeriodMode)(byte)(pricePurchaseOptionModelEntries[purchaseOptionEntryIndex] >> 16);
					// The byte cast on the mode keeps only bits 16 to 23, and the period value is
					// bits 8 to 15. For example, 0x00010301 gives mode 1, period value 3 and one
					// currency short.
					int purchaseOptionValue = (pricePurchaseOptionModelEntries[purchaseOptionEntryIndex] & 0xFFFF) >> 8;
					PurchasePeriod purchasePeriod = new PurchasePeriod(purchaseOptionMode, purchaseOptionValue);
					
					int currencyCountPerPurchaseOption = pricePurchaseOptionModelEntries[purchaseOptionEntryIndex] & 0xFF;
					Dictionary<InGameCurrency, List<int>> currenciesPerPurchasePeriod = new Dictionary<InGameCurrency, List<int>>();
					// Bounded the same way by the length of the currency array.
					for (int currencyEntryIndex = currencyIndex; currencyEntryIndex < currencyIndex + currencyCountPerPurchaseOption && currencyEntryIndex < priceCurrencyEntries.Length; currencyEntryIndex++)
					{
						// priceCurrencyEntries encoding:
						//   unsigned short:  16 bits
						//   xxxx xxxx yyyy yyyy
						// x  uint8_t  - InGameCurrency Type
						// y  uint8_t  - number of price configurations for this Currency
						InGameCurrency currency = (InGameCurrency)(byte)(priceCurrencyEntries[currencyEntryIndex] >> 8);
						// A currency short of 0x0102 gives currency 1 with two prices. The byte
						// cast keeps only the high byte even when sign extension makes the shifted
						// short negative.
						int pricePerCurrency = priceCurrencyEntries[currencyEntryIndex] & 0xFF;
						List<int> pricesPerCurrency = new List<int>();
						for (int priceEntryIndex = priceIndex; priceEntryIndex < priceIndex + pricePerCurrency && priceEntryIndex < priceEntries.Length; priceEntryIndex++)
						{
							pricesPerCurrency.Add(priceEntries[priceEntryIndex]);
						}
						// Advances by the declared count, not by how many prices were copied, so
						// later groups keep their positions even if this group was cut short.
						priceIndex += pricePerCurrency;
						// A currency repeated within one purchase option makes Add throw
						// ArgumentException.
						currenciesPerPurchasePeriod.Add(currency, pricesPerCurrency);
					}
					// Advanced after the currency loop so the next purchase option starts at its
					// own group of currency shorts.
					currencyIndex += currencyCountPerPurchaseOption;

					purchaseOptions.Add(new PurchaseOption(purchasePeriod, currenciesPerPurchasePeriod));
				}
				purchaseOptionIndex += purchaseOptionCount;
				// A repeated item id makes Add throw, so each item may appear only once in the
				// first array.
				priceModels.Add(itemId, new PriceModelV2(itemId, reserved, purchaseOptions));
			}

			return new PriceModelV2Settings(priceModels);
		}

		/// <summary>
		/// Decodes two packed parallel arrays into one level gate per item, in the same way as the
		/// price model. Each word names an item and says how many of the next gate shorts belong to
		/// it, and one running index walks the short array across all items. A null settings object
		/// or a missing array logs an error and returns null.
		/// </summary>
		private static LevelGateSettings buildLevelGateSettings(EsObject settings)
		{
			int[] levelGateEntries = null;
			short[] levelGateEntryEntries = null;
			if (settings != null)
			{
				levelGateEntries = settings.getIntegerArray(MappingConstants.LEVEL_GATE_ENTRIES, null);
				levelGateEntryEntries = settings.getShortArray(MappingConstants.LEVEL_GATE_GATE_ENTRIES, null);
			}

			if (levelGateEntries == null ||
			    levelGateEntryEntries == null)
			{
				UnityEngine.Debug.LogError("EsObjectToSettingsMapper::buildLevelGateSettings(settings=" + 
				           (settings == null ? "null" : settings.tostring("   ")) +
				           "): Invalid level gate settings received from server.");
				return null; 
			}

			int levelGateEntryIndex = 0;
			Dictionary<int, LevelGate> levelGates = new Dictionary<int, LevelGate>();
			for (int i = 0; i < levelGateEntries.Length; i++)
			{
				// levelGateEntries encoding:
				//    unsigned integer:  32 bits
				//    xxxx xxxx xxxx xxxx yyyy yyyy yyyy yyyy
				// x  uint16_t - Item Global Unique ID (i.e., Level)
				// y  uint16_t - number of packed level gate entry data for the item level
				int itemId = levelGateEntries[i] >> 16;
				// For example, 0x00070002 gives item 7 with two gate entries.
				int levelGateEntryCount = levelGateEntries[i] & 0xFFFF;
				Dictionary<InGameCurrency, int> levelGateEntry = new Dictionary<InGameCurrency, int>();
				// Stops at the declared count or the end of the short array. Each short splits
				// into a currency type and a required value, so 0x0105 gives currency 1 requiring
				// 5. A currency repeated within one item makes Add throw.
				for (int j = levelGateEntryIndex; j < levelGateEntryIndex + levelGateEntryCount && j < levelGateEntryEntries.Length; j++)
				{
					// levelGateEntryEntries encoding:
					//    unsigned short:  16 bits
					//    xxxx xxxx yyyy yyyy
					// x  uint8_t  - Currency Type
					// y  uint8_t  - Required Value
					levelGateEntry.Add((InGameCurrency)(byte)(levelGateEntryEntries[j] >> 8), levelGateEntryEntries[j] & 0xFF);
				}
				// A repeated item id throws here. The index then moves by the declared count,
				// regardless of how many shorts were actually read.
				levelGates.Add(itemId, new LevelGate(itemId, levelGateEntry));
				levelGateEntryIndex += levelGateEntryCount;
			}

			return new LevelGateSettings(levelGates);
		}
	}
}
