// Stand-in for the jabber-net XMPP library: Room, a group chat room (multi-user chat) the client is in.
using jabber.protocol.client;

namespace jabber.connection
{
	/// <summary>
	/// A group chat room, got from ConferenceManager.GetRoom. OnRoomMessage is raised (when the
	/// client polls) for messages other occupants send to the room, not for the client's own.
	/// </summary>
	public class Room
	{
		private ConferenceManager m_manager;

		internal Room(ConferenceManager p_manager, JID p_roomAndNick)
		{
			m_manager = p_manager;
			JID = p_roomAndNick;
		}

		/// <summary>
		/// room@service/nick: User is the room's name, Resource the client's nick in it.
		/// </summary>
		public JID JID { get; private set; }

		public event MessageHandler OnRoomMessage;

		public void Join()
		{
			m_manager.Stream.JoinRoom(this);
		}

		public void Leave(string p_reason)
		{
			m_manager.Stream.LeaveRoom(this, p_reason);
			m_manager.Forget(this);
		}

		/// <summary>
		/// Sends p_body to everyone in the room.
		/// </summary>
		public void PublicMessage(string p_body)
		{
			m_manager.Stream.SendRoomMessage(this, p_body);
		}

		internal void Received(Message p_message)
		{
			if (p_message.From.Resource != JID.Resource && OnRoomMessage != null)
			{
				OnRoomMessage(this, p_message);
			}
		}
	}
}
