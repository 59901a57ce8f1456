/*
 * Keeps leagues in their given order and picks a league for a rating by scanning bounds from first
 * to last.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.settings;

namespace com.branevia.ballistic.model.settings
{
    public class LeagueSettings : BaseSettings
    {
        private List<LeagueInfo> leagueInfo;

        public LeagueSettings(LeagueInfo[] leagueInfo) : base(SettingType.League)
        {
            this.leagueInfo = new List<LeagueInfo>(leagueInfo);
        }

        public List<LeagueInfo> getLeagueInfo()
        {

            return leagueInfo;
        }

        /// <summary>
        /// Returns the first league whose MaxRating is greater than the rating. With bounds 1000
        /// and 2000, rating 999 gives the first league and 1000 gives the second. Ratings at or
        /// above every bound get the last league.
        /// </summary>
        public LeagueInfo getLeagueInfo(int rating)
        {

            for (int i = 0; i < leagueInfo.Count; i++)
            {

                if (leagueInfo[i].MaxRating > rating)
                {
                    return leagueInfo[i];
                }

            }

            return leagueInfo[leagueInfo.Count - 1];

        }
    }
}
