/*
 * Event payload for an invite sent to a player: success flag, target key, and a long timestamp
 * passed through unchanged.
 */
namespace Branevia.Ballistic.Social.Friendship.Event {
	public class PlayerInvitedEventArgs : FriendshipServiceEventArgs {
		public PlayerInvitedEventArgs(bool p_success, string p_targetRumPlayerGukey, long p_timestamp) : base(p_success) {
			this.TargetRumPlayerGukey = p_targetRumPlayerGukey;
			this.Timestamp = p_timestamp;
		}

		public string TargetRumPlayerGukey { get; private set; }
		public long Timestamp { get; private set; }
	}
}
