/*
 * Wraps a single string of client preferences; its format is left to whoever writes it.
 */
namespace com.branevia.ballistic.model.user
{
	public class UserPreferences
	{
		private string m_clientPrefs;
		
		public UserPreferences()
		{
		}

		#region getters & setters
		public string ClientPrefs
		{
			get
			{
				return m_clientPrefs;
			}
			set
			{
				m_clientPrefs = value;
			}
		}
		#endregion
	}
}
