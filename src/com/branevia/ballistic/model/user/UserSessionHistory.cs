/*
 * Groups per-session fields (count, start stamp, XP and credits earned, session id, IP address),
 * kept private at default values.
 */
namespace com.branevia.ballistic.model.user
{
	public class UserSessionHistory
	{
		private int sessionCount;
		private long lastSessionStartTime;
		private int lastSessionXPEarned;
		private int lastSessionCreditsEarned;
		private string lastSessionId;
		private string lastSessionIPAddress;
		
		public UserSessionHistory ()
		{
		}
	}
}
