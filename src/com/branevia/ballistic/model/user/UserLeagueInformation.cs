/*
 * Stores a user's league and sub-league as plain integers, both 0 until set and not range-checked.
 */
namespace com.branevia.ballistic.model.user
{
	public class UserLeagueInformation
	{
		private int m_league;
		private int m_subLeague;

		public UserLeagueInformation ()
		{
		}
		
		#region Getters & setters

		public int League
		{
			get
			{
				return m_league;
			}
			set
			{
				m_league = value;
			}
		}

		public int SubLeague
		{
			get
			{
				return m_subLeague;
			}
			set
			{
				m_subLeague = value;
			}
		}
		#endregion
	}
}
