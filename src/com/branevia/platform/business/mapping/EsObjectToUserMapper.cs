/*
 * Converts a user record received as an Electroserver EsObject into the User model. esObjectToUser
 * hands the object to buildUser, which reads top-level fields by single-letter keys. buildUser
 * passes each nested section (statistics array, wallet arrays, league, preferences, flagging,
 * vote-kick, subscription) to a builder that reads its own key set. The mapper keeps no fields;
 * the builders return new objects, except that buildUser and buildSuspendInfo can fill an instance
 * handed to them. Flagging and subscription are read only when variableExists reports their key.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.ballistic.model.user;
using com.branevia.platform.utils;
using Electrotank.Electroserver5.Api;

namespace com.branevia.platform.business.mapping
{
	// The global SuspendInfo/BanInfo would win name lookup here; this mapper builds the model's.
	using SuspendInfo = com.branevia.ballistic.model.user.SuspendInfo;
	using BanInfo = com.branevia.ballistic.model.user.BanInfo;

	public class EsObjectToUserMapper
	{
        /// <summary>
        /// Keys are single letters scoped to the EsObject being read, so one letter means different
        /// fields at different levels. "a" is RATING at the top level but LEAGUE, CLIENT_PREFS,
        /// SUSPENSION, ACTIVE, EXPIRE_DATE or IS_SPECIAL_VOTER inside the matching nested object.
        /// Each constant must be used only with the object level it belongs to.
        /// </summary>
        private class MappingConstants
        {
            public const string RATING = "a";
            public const string RATING_HISTORY = "b";
            public const string BETA_PLAYER = "c";
            public const string PROFILE_VERSION = "d";
            public const string GAME_PLAYER_ID = "e";
            public const string NICKNAME = "f";
            public const string XP = "g";
            public const string USER_STATISTICS = "h";
            public const string USER_SESSION_HISTORY = "i";
            public const string USER_WALLET = "j";
            public const string USER_LEAGUE_INFORMATION = "k";
            public const string USER_PREFERENCES = "l";
            public const string USER_TECHNICAL_INFORMATION = "m";
            public const string USER_FLAGGING = "n";
            public const string USER_SUBSCRIPTION_INFORMATION = "o";
            public const string USER_PREFERRED_REGION = "p";
            public const string USER_LAST_MAPPING_DATE = "q";
            public const string USER_VOTE_KICK_INFORMATION = "r";
            public const string SCORE_HISTORY = "s";
            public const string CURRENCY_TYPE_BYTE_ARRAY = "t";
            public const string CURRENCY_VALUE_LONG_ARRAY = "u";

            /// <summary>
            /// Keys from here on are read from nested objects, not from the top-level user object.
            /// </summary>
            public const string LEAGUE = "a";
            public const string SUB_LEAGUE = "b";

            public const string CLIENT_PREFS = "a";
            public const string SUSPENSION = "a";
            public const string BAN = "b";
            public const string ACTIVE = "a";
            public const string COUNT = "b";
            public const string LAST_REASON = "c";
            public const string LAST_DATE = "d";
            public const string DURATION = "e";
            /// <summary>
            /// Inside the suspension object, "t" and "u" hold the duration values, separate from
            /// the top-level currency keys that use the same letters.
            /// </summary>
            public const string DURATION_IN_TIME_UNITS = "t";
            public const string DURATION_TIME_UNIT = "u";
            public const string EXPIRE_DATE = "a";
            public const string AUTO_RENEW = "b";
            public const string IS_SUBSCRIBED = "c";
            public const string SUBSCRIPTION_TYPE = "d";
            public const string LAST_SUBSCRIPTION_ITEM_ID = "e";
            public const string CONSUMED_STARTER_SUBSCRIPTION = "f";

            public const string LAST_VOTES_STARTED = "s";
            public const string LAST_KICKS_SUFFERED = "k";
            public const string REMAINING_VOTE_STARTS = "v";
            public const string IS_SPECIAL_VOTER = "a";
        }

        /// <summary>
        /// Each member's ordinal is its index in the integer array stored under USER_STATISTICS, so
        /// this order must match the sender's array layout. With 15 members the array needs at
        /// least 15 entries, or buildUserStatistics throws IndexOutOfRangeException.
        /// </summary>
        private enum UserStatistic {
            BEST_KDA_RATIO,
            HIGHEST_KILL_STREAK,
            LONGEST_LIFE_DURATION,
            MATCHES_ENDED,
            MATCHES_STARTED,
            MOST_CAPTURES,
            MOST_DEATHS,
            MOST_DEFENSES,
            MOST_KILLS,
            TOTAL_CAPTURES,
            TOTAL_DEATHS,
            TOTAL_DEFENSES,
            TOTAL_KILLS,
            TOTAL_PLAY_TIME,
            WINS
        }

		/// <summary>
		/// Instances carry no state; all mapping goes through the static methods.
		/// </summary>
		public EsObjectToUserMapper()
		{
		}

        /// <summary>
        /// Always builds a new User; filling an existing one goes through buildUser's optional
        /// parameter.
        /// </summary>
        public static User esObjectToUser(EsObject esObject) {
            return buildUser(esObject);
        }

        /// <summary>
        /// When userInstance is given it is updated in place. Most fields are overwritten, but
        /// SubscriptionInformation is set only when its key exists, so a reused instance keeps its
        /// previous value when the key is absent.
        /// </summary>
        static User buildUser(EsObject esObject, User userInstance = null) {
            if (userInstance == null) {
                userInstance = new User();
            }

            // Reads with a second argument, such as BetaPlayer's false or PreferredRegion's null,
            // fall back to that value when the key is absent.
            userInstance.Rating = esObject.getInteger(MappingConstants.RATING);
            // The rating history array is copied into a new list, so the User does not share the
            // EsObject's array.
            userInstance.RatingHistory = new List<double>(esObject.getDoubleArray(MappingConstants.RATING_HISTORY));
            userInstance.BetaPlayer = esObject.getBoolean(MappingConstants.BETA_PLAYER, false);
            userInstance.GamePlayerId = esObject.getString(MappingConstants.GAME_PLAYER_ID);
            userInstance.Nickname = esObject.getString(MappingConstants.NICKNAME);
            userInstance.XP = esObject.getInteger(MappingConstants.XP);
            userInstance.PreferredRegion = esObject.getString(MappingConstants.USER_PREFERRED_REGION, null);
            // A missing statistics array gives a UserStatistics left at its constructor defaults.
            userInstance.Statistics = buildUserStatistics(esObject.getIntegerArray(MappingConstants.USER_STATISTICS, null));
            // The wallet is built from the top-level object itself, because its currency arrays
            // are top-level keys.
            userInstance.Wallet = buildUserWallet(esObject);
            userInstance.LeagueInformation = buildUserLeagueInformation(esObject.getEsObject(MappingConstants.USER_LEAGUE_INFORMATION));
            userInstance.Preferences = buildUserPreferences(esObject.getEsObject(MappingConstants.USER_PREFERENCES));
            // Flagging is set to null explicitly when absent, so a reused User instance does not
            // keep old suspension or ban data.
            if (esObject.variableExists(MappingConstants.USER_FLAGGING)) {
                userInstance.Flagging = buildUserFlagging(esObject.getEsObject(MappingConstants.USER_FLAGGING));
            } else {
                userInstance.Flagging = null;
            }

            userInstance.LastMappingTime = esObject.getLong(MappingConstants.USER_LAST_MAPPING_DATE, 0);
            userInstance.VoteKick = buildUserVoteKickInformation(esObject.getEsObject(MappingConstants.USER_VOTE_KICK_INFORMATION));
            // A missing score history gives an empty list rather than null.
            userInstance.ScoreHistory = new List<int>(esObject.getIntegerArray(MappingConstants.SCORE_HISTORY, new int[0]));
            if (esObject.variableExists(MappingConstants.USER_SUBSCRIPTION_INFORMATION)) {
                userInstance.SubscriptionInformation = buildUserSubscriptionInformation(esObject.getEsObject(MappingConstants.USER_SUBSCRIPTION_INFORMATION));
            }

            return userInstance;
        }

        static UserVoteKickInformation buildUserVoteKickInformation(EsObject esObject) {
            return new UserVoteKickInformation() {
                LastVotesStarted = ConversionUtil.MSEpochToUTCDateTimeList(esObject.getLongArray(MappingConstants.LAST_VOTES_STARTED)),
                LastKicksSuffered = ConversionUtil.MSEpochToUTCDateTimeList(esObject.getLongArray(MappingConstants.LAST_KICKS_SUFFERED)),
                RemainingVoteStarts = esObject.getInteger(MappingConstants.REMAINING_VOTE_STARTS),
                IsSpecialVoter = esObject.getBoolean(MappingConstants.IS_SPECIAL_VOTER, false)
            };
        }

        static UserStatistics buildUserStatistics(int[] data) {
            UserStatistics userStatistics = new UserStatistics();

            if (data != null) {
                // The KDA ratio arrives as a fixed-point integer scaled by 10000 and is divided as
                // a double, e.g. 25000 becomes 2.5 and 12345 becomes 1.2345.
                userStatistics.BestKDRatio = data[(int)UserStatistic.BEST_KDA_RATIO] / 10000.0;
                userStatistics.HighestKillStreak = data[(int)UserStatistic.HIGHEST_KILL_STREAK];
                userStatistics.LongestLifeDuration = data[(int)UserStatistic.LONGEST_LIFE_DURATION];
                userStatistics.MatchesEnded = data[(int)UserStatistic.MATCHES_ENDED];
                userStatistics.MatchesStarted = data[(int)UserStatistic.MATCHES_STARTED];
                userStatistics.MostCaptures = data[(int)UserStatistic.MOST_CAPTURES];
                userStatistics.MostDeaths = data[(int)UserStatistic.MOST_DEATHS];
                userStatistics.MostDefenses = data[(int)UserStatistic.MOST_DEFENSES];
                userStatistics.MostKills = data[(int)UserStatistic.MOST_KILLS];
                userStatistics.TotalCaptures = data[(int)UserStatistic.TOTAL_CAPTURES];
                userStatistics.TotalDeaths = data[(int)UserStatistic.TOTAL_DEATHS];
                userStatistics.TotalDefenses = data[(int) UserStatistic.TOTAL_DEFENSES];
                userStatistics.TotalKills = data[(int) UserStatistic.TOTAL_KILLS];
                userStatistics.TotalPlayTime = data[(int) UserStatistic.TOTAL_PLAY_TIME];
                userStatistics.Wins = data[(int) UserStatistic.WINS];
            }

            return userStatistics;
        }

        static UserWallet buildUserWallet(EsObject esObject) {
            UserWallet userWallet = new UserWallet() {
                CurrencyMap = buildCurrencyMap(esObject)
            };
            return userWallet;
        }

        /// <summary>
        /// Pairs the byte array under "t" with the long array under "u" by index, casts each byte
        /// to InGameCurrency, and stops at the shorter array. Example: types [1,2,1] with values
        /// [100,50,7] give {1:7, 2:50}, because a repeated type overwrites the earlier value. If
        /// either array is missing, the map is empty.
        /// </summary>
        static Dictionary<InGameCurrency, long> buildCurrencyMap(EsObject esObject) {
            Dictionary<InGameCurrency, long> currencyMap = new Dictionary<InGameCurrency, long>();

            byte[] currencySystemType = esObject.getByteArray(MappingConstants.CURRENCY_TYPE_BYTE_ARRAY, null);
            long[] currencyValue = esObject.getLongArray(MappingConstants.CURRENCY_VALUE_LONG_ARRAY, null);

            if (currencySystemType != null && currencyValue != null) {
                for (int index = 0; index < currencySystemType.Length && index < currencyValue.Length; index++) {
                    currencyMap[(InGameCurrency)currencySystemType[index]] = currencyValue[index];
                }
            }

            return currencyMap;
        }

        static UserLeagueInformation buildUserLeagueInformation(EsObject esObject) {
            UserLeagueInformation userLeagueInformation = new UserLeagueInformation() {
                League = esObject.getInteger(MappingConstants.LEAGUE),
                SubLeague = esObject.getInteger(MappingConstants.SUB_LEAGUE)
            };

            return userLeagueInformation;
        }

        static UserPreferences buildUserPreferences(EsObject esObject) {
            UserPreferences userPreferences = new UserPreferences() {
                ClientPrefs = esObject.getString(MappingConstants.CLIENT_PREFS)
            };

            return userPreferences;
        }

        /// <summary>
        /// Suspension and ban are each read only when their key exists; an absent one leaves that
        /// property as the UserFlagging constructor sets it.
        /// </summary>
        static UserFlagging buildUserFlagging(EsObject esObject) {
            UserFlagging userFlagging = new UserFlagging();

            if (esObject.variableExists(MappingConstants.SUSPENSION)) {
                userFlagging.SuspensionInfo = buildSuspendInfo(esObject.getEsObject(MappingConstants.SUSPENSION));
            }

            if (esObject.variableExists(MappingConstants.BAN)) {
                userFlagging.BanInfo = buildBanInfo(esObject.getEsObject(MappingConstants.BAN));
            }

            return userFlagging;
        }

        static UserSubscriptionInformation buildUserSubscriptionInformation(EsObject esObject) {
            UserSubscriptionInformation userSubscriptionInformation = new UserSubscriptionInformation();
            userSubscriptionInformation.ExpireDate = esObject.getLong(MappingConstants.EXPIRE_DATE);
            userSubscriptionInformation.AutoRenew = esObject.getBoolean(MappingConstants.AUTO_RENEW);
            userSubscriptionInformation.IsSubscribed = esObject.getBoolean(MappingConstants.IS_SUBSCRIBED);
            userSubscriptionInformation.LastSubscriptionBoughtId =
                esObject.getString(MappingConstants.LAST_SUBSCRIPTION_ITEM_ID, null);
            // SubscriptionType is read only for subscribed users and falls back to the value 0
            // when its key is absent; otherwise it is None, whatever byte is stored.
            if (userSubscriptionInformation.IsSubscribed) {
                userSubscriptionInformation.SubscriptionType =
                    (SubscriptionType)esObject.getByte(MappingConstants.SUBSCRIPTION_TYPE, (byte)0);
            }
            else {
                userSubscriptionInformation.SubscriptionType = SubscriptionType.None; 
            }

            userSubscriptionInformation.ConsumedStarterSubscription =
                esObject.getBoolean(MappingConstants.CONSUMED_STARTER_SUBSCRIPTION);

            return userSubscriptionInformation;
        }

        /// <summary>
        /// Fills a new SuspendInfo or the one passed in. buildBanInfo passes a BanInfo here, so
        /// both types get the same fields from the same keys.
        /// </summary>
        static SuspendInfo buildSuspendInfo(EsObject esObject, SuspendInfo suspendInfoInstance = null) {
            if (suspendInfoInstance == null) {
                suspendInfoInstance = new SuspendInfo();
            }

            suspendInfoInstance.State = esObject.getBoolean(MappingConstants.ACTIVE, false);
            suspendInfoInstance.Count = esObject.getInteger(MappingConstants.COUNT, 0);
            suspendInfoInstance.LastReason = esObject.getString(MappingConstants.LAST_REASON, string.Empty);
            suspendInfoInstance.LastDate = esObject.getLong(MappingConstants.LAST_DATE, 0);
            suspendInfoInstance.Duration = esObject.getInteger(MappingConstants.DURATION, 0);
            suspendInfoInstance.DurationInTimeUnits = esObject.getLong(MappingConstants.DURATION_IN_TIME_UNITS, 0);
            // Enum.Parse ignores letter case here, so text that differs from a TimeType member
            // name only in case still matches. Text naming no member, or null, makes it throw, and
            // the exception propagates out of esObjectToUser.
            string timeUnit = esObject.getString(MappingConstants.DURATION_TIME_UNIT);
            suspendInfoInstance.DurationTimeUnit =
                (DateTimeLeftUtil.TimeType)Enum.Parse(typeof(DateTimeLeftUtil.TimeType), timeUnit, true);

            return suspendInfoInstance;
        }

        /// <summary>
        /// BanInfo is filled by buildSuspendInfo, so its fields use the suspension keys ACTIVE
        /// through DURATION_TIME_UNIT, read from the ban object.
        /// </summary>
        static BanInfo buildBanInfo(EsObject esObject) {
            BanInfo banInfo = new BanInfo();

            buildSuspendInfo(esObject, banInfo);

            return banInfo;
        }
	}
}
