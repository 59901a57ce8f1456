/*
 * Holds a user's cumulative match statistics as settable fields, all starting at 0. Most counters
 * come in pairs, a running Total and a Most value. Setters store values as given, so nothing here
 * keeps a Most value at or below its Total or updates one when the other changes.
 */
namespace com.branevia.ballistic.model.user
{
	public class UserStatistics
	{
		/// <summary>
		/// Tracked separately from MatchesEnded; neither setter touches the other.
		/// </summary>
		private int				m_matchesStarted;
		private int 			m_matchesEnded;
		private int				m_wins;
		private int 			m_totalKills;
		private int 			m_mostKills;
		private int 			m_totalDeaths;
		private int 			m_mostDeaths;
		private int				m_highestKillStreak;
		/// <summary>
		/// The only double field; it is stored as set, and nothing here derives it from TotalKills
		/// and TotalDeaths.
		/// </summary>
		private double 			m_bestKDRatio;
		private int				m_totalCaptures;
		private int 			m_mostCaptures;
		private int 			m_totalDefenses;
		private int 			m_mostDefenses;
		/// <summary>
		/// This class does not fix the unit of the duration fields; as ints they top out at
		/// 2,147,483,647.
		/// </summary>
		private int 			m_longestLifeDuration;
		private int 			m_totalPlayTime;

		public UserStatistics()
		{
		}
		
		#region getters & setters
		public int MatchesStarted
		{
			get
			{
				return m_matchesStarted;
			}
			set
			{
				m_matchesStarted = value;
			}
		}
		
		public int MatchesEnded
		{
			get
			{
				return m_matchesEnded;
			}
			set
			{
				m_matchesEnded = value;
			}
		}
		
		/// <summary>
		/// Independent of MatchesEnded; no setter checks one against the other.
		/// </summary>
		public int Wins
		{
			get
			{
				return m_wins;
			}
			set
			{
				m_wins = value;
			}
		}
		
		public int TotalKills
		{
			get
			{
				return m_totalKills;
			}
			set
			{
				m_totalKills = value;
			}
		}
		
		public int MostKills
		{
			get
			{
				return m_mostKills;
			}
			set
			{
				m_mostKills = value;
			}
		}
		
		public int TotalDeaths
		{
			get
			{
				return m_totalDeaths;
			}
			set
			{
				m_totalDeaths = value;
			}
		}
		
		public int MostDeaths
		{
			get
			{
				return m_mostDeaths;
			}
			set
			{
				m_mostDeaths = value;
			}
		}
		
		public int HighestKillStreak
		{
			get
			{
				return m_highestKillStreak;
			}
			set
			{
				m_highestKillStreak = value;
			}
		}
		
		public double BestKDRatio
		{
			get
			{
				return m_bestKDRatio;
			}
			set
			{
				m_bestKDRatio = value;
			}
		}
		
		public int TotalCaptures
		{
			get
			{
				return m_totalCaptures;
			}
			set
			{
				m_totalCaptures = value;
			}
		}
		
		public int MostCaptures
		{
			get
			{
				return m_mostCaptures;
			}
			set
			{
				m_mostCaptures = value;
			}
		}
		
		public int TotalDefenses
		{
			get
			{
				return m_totalDefenses;
			}
			set
			{
				m_totalDefenses = value;
			}
		}
		
		public int MostDefenses
		{
			get
			{
				return m_mostDefenses;
			}
			set
			{
				m_mostDefenses = value;
			}
		}
		
		public int LongestLifeDuration
		{
			get
			{
				return m_longestLifeDuration;
			}
			set
			{
				m_longestLifeDuration = value;
			}
		}
		
		public int TotalPlayTime
		{
			get
			{
				return m_totalPlayTime;
			}
			set
			{
				m_totalPlayTime = value;
			}
		}
		#endregion
	}
}
