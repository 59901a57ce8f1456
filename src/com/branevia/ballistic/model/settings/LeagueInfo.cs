/*
 * Holds a league's name and its rating bound. LeagueSettings compares that bound exclusively, so a
 * rating equal to it belongs to the next league.
 */
namespace com.branevia.ballistic.model.settings
{
    public class LeagueInfo
    {

        private int maxRating;
        private string leagueName;

        public LeagueInfo(int maxRating, string leagueName)
        {
            this.maxRating = maxRating;
            this.leagueName = leagueName;
        }

        public int MaxRating
        {
            get { return maxRating; }

        }

        public string LeagueName
        {
            get { return leagueName; }

        }
    }
    
}
