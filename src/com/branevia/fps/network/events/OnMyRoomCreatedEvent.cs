/*
 * Pairs a room creation success flag with the room info passed to its constructor.
 */
namespace com.branevia.fps.network.events
{
	public class OnMyRoomCreatedEvent
	{
        public bool success;
        public RoomInfo room;

		public OnMyRoomCreatedEvent(bool p, RoomInfo _currentRoom)
		{
            success = p;
            room = _currentRoom;
		}
	}
}
