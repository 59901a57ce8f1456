// Stand-in for the chat server (XMPP): sign-in with the configured password, presence seen by everyone signed in,
// private messages and group chat rooms (game and party) relayed between the clients, in-process through the
// jabber-net stand-in's server side (jabber.server). Register it with ChatServers under the chat address of the
// launch data ("chatResource").
using System.Collections.Generic;
using jabber;
using jabber.protocol.client;
using jabber.server;

namespace StandIn.Chat
{
	/// <summary>
	/// A chat server kept in memory. Any user name signs in with the password the server was made
	/// with; a second sign-in of the same user drops the first. There is no friend list: every
	/// signed-in user sees the presence of every other (clients pick their friends out).
	/// Messages to a user who is not signed in, and room messages from someone not in the room,
	/// are dropped.
	/// </summary>
	public class ChatServer : IChatServer
	{
		private string m_password;
		private Dictionary<string, IChatSession> m_sessions = new Dictionary<string, IChatSession>();
		private Dictionary<IChatSession, Presence> m_presences = new Dictionary<IChatSession, Presence>();
		/// <summary>
		/// Occupants of each room (room@service) with their nicks.
		/// </summary>
		private Dictionary<string, Dictionary<IChatSession, string>> m_rooms = new Dictionary<string, Dictionary<IChatSession, string>>();

		public ChatServer(string p_password)
		{
			m_password = p_password;
		}

		#region Sign-in

		public bool Login(IChatSession p_session, string p_user, string p_password)
		{
			if (string.IsNullOrEmpty(p_user) || p_password != m_password)
			{
				return false;
			}
			IChatSession previous;
			if (m_sessions.TryGetValue(p_user, out previous))
			{
				Logout(previous);
				previous.Drop();
			}
			m_sessions.Add(p_user, p_session);
			return true;
		}

		/// <summary>
		/// Leaves the user's rooms and tells everyone he is gone.
		/// </summary>
		public void Logout(IChatSession p_session)
		{
			if (!m_sessions.Remove(p_session.JID.User))
			{
				return;
			}
			foreach (Dictionary<IChatSession, string> occupants in m_rooms.Values)
			{
				occupants.Remove(p_session);
			}
			m_presences.Remove(p_session);
			Broadcast(new Presence { From = p_session.JID, Type = PresenceType.unavailable });
		}

		/// <summary>
		/// The roster end, then the presence of everyone else signed in who has sent one.
		/// </summary>
		public void RequestRoster(IChatSession p_session)
		{
			p_session.DeliverRosterEnd();
			foreach (KeyValuePair<IChatSession, Presence> presence in m_presences)
			{
				if (presence.Key != p_session)
				{
					p_session.Deliver(presence.Value);
				}
			}
		}

		#endregion

		#region Presence and private messages

		public void SendPresence(IChatSession p_from, PresenceType p_type, string p_status)
		{
			Presence presence = new Presence { From = p_from.JID, Type = p_type, Status = p_status };
			m_presences[p_from] = presence;
			Broadcast(presence);
		}

		public void SendMessage(IChatSession p_from, JID p_to, string p_body)
		{
			IChatSession to;
			if (p_to.User != null && m_sessions.TryGetValue(p_to.User, out to))
			{
				to.Deliver(new Message { From = p_from.JID, Type = MessageType.chat, Body = p_body });
			}
		}

		private void Broadcast(Presence p_presence)
		{
			foreach (IChatSession session in m_sessions.Values)
			{
				session.Deliver(p_presence);
			}
		}

		#endregion

		#region Rooms

		public void JoinRoom(IChatSession p_from, JID p_roomAndNick)
		{
			Dictionary<IChatSession, string> occupants;
			if (!m_rooms.TryGetValue(p_roomAndNick.Bare, out occupants))
			{
				occupants = new Dictionary<IChatSession, string>();
				m_rooms.Add(p_roomAndNick.Bare, occupants);
			}
			occupants[p_from] = p_roomAndNick.Resource;
		}

		public void LeaveRoom(IChatSession p_from, JID p_roomAndNick, string p_reason)
		{
			Dictionary<IChatSession, string> occupants;
			if (m_rooms.TryGetValue(p_roomAndNick.Bare, out occupants))
			{
				occupants.Remove(p_from);
				if (occupants.Count == 0)
				{
					m_rooms.Remove(p_roomAndNick.Bare);
				}
			}
		}

		/// <summary>
		/// Delivers the message to every occupant, the sender too, from room@service/nick of the
		/// sender.
		/// </summary>
		public void SendRoomMessage(IChatSession p_from, JID p_roomAndNick, string p_body)
		{
			Dictionary<IChatSession, string> occupants;
			string nick;
			if (!m_rooms.TryGetValue(p_roomAndNick.Bare, out occupants) || !occupants.TryGetValue(p_from, out nick))
			{
				return;
			}
			JID from = new JID(p_roomAndNick.User, p_roomAndNick.Server, nick);
			foreach (IChatSession occupant in occupants.Keys)
			{
				occupant.Deliver(new Message { From = from, Type = MessageType.groupchat, Body = p_body });
			}
		}

		#endregion
	}
}
