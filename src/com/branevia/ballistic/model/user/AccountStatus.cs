/*
 * Describes account penalties: SuspendInfo turns a last penalty date plus a duration into a
 * millisecond expiry stamp and measures the time left against the server clock. BanInfo adds
 * nothing to it.
 */
using com.branevia.ballistic.model.item;

namespace com.branevia.ballistic.model.user
{
	public class AccountStatus
	{
		public AccountStatus ()
		{
		}
	}


	public class SuspendInfo
	{
		private long m_expiration = 0;
		public bool State;
		public int Count;
		public string LastReason;
		public long LastDate;
		public int Duration;
		public long DurationInTimeUnits;
		public DateTimeLeftUtil.TimeType DurationTimeUnit;

		public SuspendInfo ()
		{
		}

		/// <summary>
		/// expiration timestamp
		/// </summary>
		/// <value>The expiration date.</value>
		public long ExpirationDate
		{
			get
			{
				// 0 means not yet computed; once a value is cached, later edits to the inputs are
				// ignored unless ExpirationDate is set back to 0.
				if (m_expiration == 0)
				{
					// A duration given in explicit units takes precedence over the day count.
					if (DurationInTimeUnits > 0)
					{
						m_expiration = DateTimeLeftUtil.ToMilliseconds (DurationInTimeUnits, DurationTimeUnit) + LastDate;
					}
					else
					{
						// Converts days to ms; the long cast avoids int overflow from 25 days up.
						// For example, Duration 2 and LastDate 1,000 give 172,801,000.
						m_expiration = (long)Duration * 1000 * 60 * 60 * 24 + LastDate;
					}
				}
				return m_expiration;
			}

			set{ m_expiration = value;}
		}
		public int GetTimeLeft (out DateTimeLeftUtil.TimeType p_timetype)
		{
			int returnValue = DateTimeLeftUtil.GetNumberAndTime (NetworkManager.networkManager.clock.ServerTime, ExpirationDate,out p_timetype);
			return returnValue;
		}
	}

	public class BanInfo : SuspendInfo
	{
		public BanInfo ()
		{
		}
	}
}
