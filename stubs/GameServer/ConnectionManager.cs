// Stand-in for the game server (ElectroServer 5 with the game's plugins): the connection manager plugin ("Z"), which
// saves and releases a player's profile before the player's client moves to another game server.
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;

namespace GameServer
{
	public partial class EsGameServer
	{
		#region Keys
		/// <summary>The release request's flag (free the profile once saved) and the answer's success, both under "b".</summary>
		private const string RELEASE_PROFILE = "b";
		private const string RELEASED = "b";
		#endregion

		private readonly List<string> m_released = new List<string>();

		#region Host API
		/// <summary>The platform ids of the players whose profile was released (saved, to be freed), in order.</summary>
		public IList<string> ReleasedPlayers
		{
			get { return m_released; }
		}
		#endregion

		/// <summary>
		/// A release request: the player's profile is saved (it stays in the server's records) and, when the request
		/// asks so, marked released; the answer says it succeeded. The client then closes the connection itself.
		/// </summary>
		private void ConnectionManagerRequest(Session p_session, EsObject p_data)
		{
			if (p_data.getBoolean(RELEASE_PROFILE, false))
			{
				m_released.Add(p_session.UserName);
			}
			EsObject l_answer = new EsObject();
			l_answer.setBoolean(RELEASED, true);
			Send(p_session, CONNECTION_MANAGER_PLUGIN, l_answer);
		}
	}
}
