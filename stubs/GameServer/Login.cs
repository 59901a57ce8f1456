// Stand-in for the game server (ElectroServer 5 with the game's plugins): the login, the login plugin's steps, the
// player records, and the platform actions the login runs (the game item, settings and config item syncs, the user
// info).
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
		private const string LOGIN_EVENT_TYPE = "a";
		private const string LOGIN_EVENT_VALUE = "b";
		private const string LOGIN_STEP_STATUS = "c";
		private const byte STEP_STARTED = 0;
		private const byte STEP_COMPLETED = 1;

		/// <summary>Platform actions (their number under "a") the login runs.</summary>
		private const byte USER_INFO = 12;
		private const byte CONFIG_ITEM_SYNC = 26;
		private const byte GAME_ITEM_SYNC = 27;
		private const byte SETTINGS_SYNC = 28;
		private const string ACTION = "a";
		/// <summary>The updated items of a sync answer, and the profile in the user info answer.</summary>
		private const string PAYLOAD = "b";
		#endregion

		/// <summary>The login plugin's steps, in order.</summary>
		private static readonly string[] m_loginSteps = { "session", "profile" };

		/// <summary>Player profiles by platform player id, made at a player's first login.</summary>
		private readonly Dictionary<string, EsObject> m_players = new Dictionary<string, EsObject>();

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
		/// Completes the login in steps, each reported started and completed: "session" checks that the request
		/// names the logged in player and carries a session token (else the login fails there), "profile" loads
		/// the player's profile, making it at the first login (reported as a profile reset). Then the result.
		/// </summary>
		private void LoginPluginRequest(Session p_session, EsObject p_data)
		{
			SendLoginEvent(p_session, LOGIN_STARTED, l_event => l_event.setByte(LOGIN_EVENT_VALUE, (byte)m_loginSteps.Length));

			SendLoginStep(p_session, m_loginSteps[0], STEP_STARTED);
			if (p_data.getString(LOGIN_PLAYER_ID, null) != p_session.UserName || string.IsNullOrEmpty(p_data.getString(LOGIN_SESSION_TOKEN, null)))
			{
				SendLoginEvent(p_session, LOGIN_RESULT, l_event => l_event.setBoolean(LOGIN_EVENT_VALUE, false));
				return;
			}
			SendLoginStep(p_session, m_loginSteps[0], STEP_COMPLETED);

			SendLoginStep(p_session, m_loginSteps[1], STEP_STARTED);
			if (!m_players.ContainsKey(p_session.UserName))
			{
				m_players[p_session.UserName] = NewProfile(p_session.UserName);
				SendLoginEvent(p_session, LOGIN_RESET_PROFILE, l_event => { });
			}
			SendLoginStep(p_session, m_loginSteps[1], STEP_COMPLETED);

			SendLoginEvent(p_session, LOGIN_RESULT, l_event => l_event.setBoolean(LOGIN_EVENT_VALUE, true));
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
		/// A new player's profile in the shape the client's user mapper reads: no rating, XP or currency yet, the
		/// platform id as nickname, a game player id of its own, three vote kick starts.
		/// </summary>
		private static EsObject NewProfile(string p_playerId)
		{
			EsObject l_profile = new EsObject();
			l_profile.setInteger("a", 0);
			l_profile.setDoubleArray("b", new double[0]);
			l_profile.setString("e", "g-" + p_playerId);
			l_profile.setString("f", p_playerId);
			l_profile.setInteger("g", 0);
			l_profile.setByteArray("t", new byte[0]);
			l_profile.setLongArray("u", new long[0]);

			EsObject l_league = new EsObject();
			l_league.setInteger("a", 0);
			l_league.setInteger("b", 0);
			l_profile.setEsObject("k", l_league);

			EsObject l_preferences = new EsObject();
			l_preferences.setString("a", string.Empty);
			l_profile.setEsObject("l", l_preferences);

			EsObject l_voteKick = new EsObject();
			l_voteKick.setLongArray("s", new long[0]);
			l_voteKick.setLongArray("k", new long[0]);
			l_voteKick.setInteger("v", 3);
			l_profile.setEsObject("r", l_voteKick);
			return l_profile;
		}

		/// <summary>
		/// The platform actions of the login: each sync answers with every item the server has ("b"); the user
		/// info answers with the player's profile ("b"), then the player's user variables are updated, which ends
		/// the client's login.
		/// </summary>
		private void PlatformRequest(Session p_session, EsObject p_data)
		{
			byte l_action = p_data.getByte(ACTION);
			switch (l_action)
			{
				case GAME_ITEM_SYNC:
					SendSync(p_session, l_action, GameItems);
					break;
				case SETTINGS_SYNC:
					SendSync(p_session, l_action, Settings);
					break;
				case CONFIG_ITEM_SYNC:
					SendSync(p_session, l_action, ConfigItems);
					break;
				case USER_INFO:
					EsObject l_answer = new EsObject();
					l_answer.setByte(ACTION, l_action);
					l_answer.setEsObject(PAYLOAD, m_players[p_session.UserName]);
					Send(p_session, PLAYER_UPDATE_PLUGIN, l_answer);
					p_session.Connection.Push(new UserVariableUpdateEvent());
					break;
			}
		}

		private void SendSync(Session p_session, byte p_action, List<EsObject> p_items)
		{
			EsObject l_answer = new EsObject();
			l_answer.setByte(ACTION, p_action);
			l_answer.setEsObjectArray(PAYLOAD, p_items.ToArray());
			Send(p_session, PLAYER_UPDATE_PLUGIN, l_answer);
		}
	}
}
