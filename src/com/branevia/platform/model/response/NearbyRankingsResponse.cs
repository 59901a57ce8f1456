/*
 * Mirrors the leaderboard rankings result for nearby rankings: a success flag and a list of
 * entries, each holding a rank, player name and rating from its constructor.
 */
using System.Collections.Generic;

namespace com.branevia.platform.model.response
{
    public class NearbyRankingEntry
    {
        public NearbyRankingEntry( int p_rank, string p_playerName, int p_rating)
        {
            Rank = p_rank;
            PlayerName = p_playerName;
            Rating = p_rating;
        }

        public string EntryId
        {
            get;
            private set;
        }

        public int Rank
        {
            get;
            private set;
        }

        public string PlayerName {
            get;
            private set;
        }

        public int Rating
        {
            get;
            private set;
        }
    }

    public class NearbyRankingsResponse
    {
        /// <summary>
        /// The flag and list are kept as passed, so the list is shared with the caller, and nothing
        /// checks that a false flag comes with no entries.
        /// </summary>
        public NearbyRankingsResponse( bool p_success, List<NearbyRankingEntry> p_entries)
        {
            Success = p_success;
            RankingEntries = p_entries;
        }

        public bool Success
        {
            get;
            private set;
        }

        public List<NearbyRankingEntry> RankingEntries
        {
            get;
            private set;
        }
    }
}
