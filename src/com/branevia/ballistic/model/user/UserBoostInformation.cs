/*
 * Tracks daily-bonus state: the number of uses left and a long stamp for the next reset. Both are
 * plain settable values; no decrement or reset logic lives here.
 */
namespace com.branevia.ballistic.model.user
{
	public class UserBoostInformation
	{
		private int m_dailyBonusUsesLeft;
		private long m_dailyBonusNextReset;
		
		public UserBoostInformation ()
		{
		}

		#region getters & setters
		public int DailyBonusUsesLeft
		{
			get
			{
				return m_dailyBonusUsesLeft;
			}
			set
			{
				m_dailyBonusUsesLeft = value;
			}
		}
		
		public long DailyBonusNextReset
		{
			get
			{
				return m_dailyBonusNextReset;
			}
			set
			{
				m_dailyBonusNextReset = value;
			}
		}
		#endregion
	}
}
