// Stand-in for the jabber-net XMPP library: ConferenceManager, which hands out the group chat rooms of a client.
using System.Collections.Generic;
using jabber.client;

namespace jabber.connection
{
	/// <summary>
	/// Gives the Room objects of the client set as Stream. A room stays the same object from
	/// GetRoom until it is left.
	/// </summary>
	public class ConferenceManager
	{
		private Dictionary<string, Room> m_rooms = new Dictionary<string, Room>();

		/// <summary>
		/// The client the rooms talk through.
		/// </summary>
		public JabberClient Stream { get; set; }

		/// <summary>
		/// The room p_roomAndNick (room@service/nick); it is entered with Room.Join().
		/// </summary>
		public Room GetRoom(JID p_roomAndNick)
		{
			Room room;
			if (!m_rooms.TryGetValue(p_roomAndNick.ToString(), out room))
			{
				room = new Room(this, p_roomAndNick);
				m_rooms.Add(p_roomAndNick.ToString(), room);
			}
			return room;
		}

		internal void Forget(Room p_room)
		{
			m_rooms.Remove(p_room.JID.ToString());
		}
	}
}
