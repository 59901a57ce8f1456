/*
 * Holds a user's suspension record and ban record, each null until set; BanInfo derives from
 * SuspendInfo, so both compute their expiry the same way.
 */
namespace com.branevia.ballistic.model.user
{
	public class UserFlagging
	{
		private SuspendInfo m_suspensionInfo;
		private BanInfo m_banInfo;

		public UserFlagging ()
		{
		}

		#region getters & setters
		public SuspendInfo SuspensionInfo
		{
			get
			{
				return m_suspensionInfo;
			}
			set
			{
				m_suspensionInfo = value;
			}
		}
		public BanInfo BanInfo
		{
			get
			{
				return m_banInfo;
			}
			set
			{
				m_banInfo = value;
			}
		}
		#endregion
	}
}
