// Stand-in for the game server (ElectroServer 5 with the game's plugins): the login, the login queue and the login
// plugin's steps (the player's record loaded or made, the daily bonus).
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;

namespace GameServer
{
	public partial class EsGameServer
	{
		#region Keys
		/// <summary>
		/// Login plugin request (the one the client sends: complete the login): the player id and the session
		/// token. The client writes its action byte 0 under "a" and then the player id over it.
		/// </summary>
		private const string LOGIN_PLAYER_ID = "a";
		private const string LOGIN_SESSION_TOKEN = "c";

		/// <summary>Login event types, under "a" (the order of the client's login event kinds).</summary>
		private const byte LOGIN_RESET_PROFILE = 1;
		private const byte LOGIN_RESULT = 2;
		private const byte LOGIN_STARTED = 3;
		private const byte LOGIN_STEP = 4;
		private const byte LOGIN_POSITION_UPDATE = 5;
		private const byte LOGIN_DAILY_BONUS = 6;
		private const string LOGIN_EVENT_TYPE = "a";
		private const string LOGIN_EVENT_VALUE = "b";
		private const string LOGIN_STEP_STATUS = "c";
		private const string LOGIN_EVENT_AMOUNTS = "c";
		private const byte STEP_STARTED = 0;
		private const byte STEP_COMPLETED = 1;

		/// <summary>The action of a plugin message ("a"), and the payload of a sync answer or of the user info ("b").</summary>
		private const string ACTION = "a";
		private const string PAYLOAD = "b";
		#endregion

		/// <summary>The login plugin's steps, in order.</summary>
		private static readonly string[] m_loginSteps = { "session", "profile" };

		/// <summary>Player profiles by platform player id: the profiles of the player records.</summary>
		private readonly Dictionary<string, EsObject> m_players = new Dictionary<string, EsObject>();

		/// <summary>The logins waiting for a place, in their order, each with its login plugin request.</summary>
		private readonly List<KeyValuePair<Session, EsObject>> m_loginQueue = new List<KeyValuePair<Session, EsObject>>();

		private partial class Session
		{
			/// <summary>Whether its login took one of the server's places (MaxPlayers).</summary>
			public bool HasPlace;
		}

		#region Host API
		/// <summary>
		/// The players the server takes (0: no limit). A login plugin request past them waits in the login queue: the
		/// client is told its place there (from 0) by a position update login event, again whenever the queue moves,
		/// and its login goes on once a player with a place leaves.
		/// </summary>
		public int MaxPlayers { get; set; }
		#endregion

		/// <summary>The login name is the player's platform id; an empty one, or a second login, is refused.</summary>
		private void Login(Session p_session, LoginRequest p_request)
		{
			bool l_successful = p_session.UserName == null && !string.IsNullOrEmpty(p_request.UserName);
			if (l_successful)
			{
				p_session.UserName = p_request.UserName;
			}
			p_session.Connection.Push(new LoginResponse { Successful = l_successful });
		}

		/// <summary>
		/// With the server's places all taken, the login waits in the login queue (told its place). Else it takes a
		/// place and completes the login in steps, each reported started and completed: "session" checks that the
		/// request names the logged in player and carries a session token (else the login fails there), "profile"
		/// loads the player's record, making it from the new player's at the first login (reported as a profile
		/// reset); the client is to get all the player's items. Then the daily bonus, when due, and the result.
		/// </summary>
		private void LoginPluginRequest(Session p_session, EsObject p_data)
		{
			if (MaxPlayers > 0 && Places() >= MaxPlayers)
			{
				m_loginQueue.Add(new KeyValuePair<Session, EsObject>(p_session, p_data));
				SendQueuePosition(p_session, m_loginQueue.Count - 1);
				return;
			}
			p_session.HasPlace = true;
			SendLoginEvent(p_session, LOGIN_STARTED, l_event => l_event.setByte(LOGIN_EVENT_VALUE, (byte)m_loginSteps.Length));

			SendLoginStep(p_session, m_loginSteps[0], STEP_STARTED);
			if (p_data.getString(LOGIN_PLAYER_ID, null) != p_session.UserName || string.IsNullOrEmpty(p_data.getString(LOGIN_SESSION_TOKEN, null)))
			{
				SendLoginEvent(p_session, LOGIN_RESULT, l_event => l_event.setBoolean(LOGIN_EVENT_VALUE, false));
				return;
			}
			SendLoginStep(p_session, m_loginSteps[0], STEP_COMPLETED);

			SendLoginStep(p_session, m_loginSteps[1], STEP_STARTED);
			PlayerRecord l_record;
			if (!m_records.TryGetValue(p_session.UserName, out l_record))
			{
				l_record = NewRecord(p_session.UserName);
				SendLoginEvent(p_session, LOGIN_RESET_PROFILE, l_event => { });
			}
			l_record.SendAllItems = true;
			SendLoginStep(p_session, m_loginSteps[1], STEP_COMPLETED);

			GiveDailyBonus(p_session, l_record);
			SendLoginEvent(p_session, LOGIN_RESULT, l_event => l_event.setBoolean(LOGIN_EVENT_VALUE, true));
		}

		/// <summary>The sessions holding one of the server's places.</summary>
		private int Places()
		{
			int l_places = 0;
			foreach (Session l_session in m_sessions.Values)
			{
				if (l_session.HasPlace)
				{
					l_places++;
				}
			}
			return l_places;
		}

		/// <summary>
		/// A client gone: out of the login queue; the first logins waiting take the places free and go on with their
		/// login, the others are told their place now.
		/// </summary>
		private void LoginQueueMoves(Session p_gone)
		{
			m_loginQueue.RemoveAll(l_waiting => l_waiting.Key == p_gone);
			while (m_loginQueue.Count > 0 && (MaxPlayers <= 0 || Places() < MaxPlayers))
			{
				KeyValuePair<Session, EsObject> l_first = m_loginQueue[0];
				m_loginQueue.RemoveAt(0);
				LoginPluginRequest(l_first.Key, l_first.Value);
			}
			for (int i = 0; i < m_loginQueue.Count; i++)
			{
				SendQueuePosition(m_loginQueue[i].Key, i);
			}
		}

		private void SendQueuePosition(Session p_session, int p_position)
		{
			SendLoginEvent(p_session, LOGIN_POSITION_UPDATE, l_event => l_event.setShort(LOGIN_EVENT_VALUE, (short)p_position));
		}

		private void SendLoginStep(Session p_session, string p_step, byte p_status)
		{
			SendLoginEvent(p_session, LOGIN_STEP, l_event =>
			{
				l_event.setString(LOGIN_EVENT_VALUE, p_step);
				l_event.setByte(LOGIN_STEP_STATUS, p_status);
			});
		}

		private void SendLoginEvent(Session p_session, byte p_type, System.Action<EsObject> p_fill)
		{
			EsObject l_event = new EsObject();
			l_event.setByte(LOGIN_EVENT_TYPE, p_type);
			p_fill(l_event);
			Send(p_session, LOGIN_PLUGIN, l_event);
		}

		/// <summary>
		/// When the bonus setting's hours ("c") have passed since the player's last daily bonus, the player gets the
		/// daily bonus credits ("b"), reported by a daily bonus login event (currencies "b", amounts "c").
		/// </summary>
		private void GiveDailyBonus(Session p_session, PlayerRecord p_record)
		{
			EsObject l_bonus = Settings.Find(l_each => l_each.getByte(SettingKind.Key) == SettingKind.Bonus);
			if (l_bonus == null || ServerTime - p_record.LastDailyBonus < l_bonus.getInteger("c") * 3600000L)
			{
				return;
			}
			int l_credits = l_bonus.getInteger("b");
			p_record.LastDailyBonus = ServerTime;
			SetBalance(p_record, CREDITS, Balance(p_record, CREDITS) + l_credits);
			SendLoginEvent(p_session, LOGIN_DAILY_BONUS, l_event =>
			{
				l_event.setByteArray(LOGIN_EVENT_VALUE, new byte[] { CREDITS });
				l_event.setIntegerArray(LOGIN_EVENT_AMOUNTS, new int[] { l_credits });
			});
		}
	}
}
