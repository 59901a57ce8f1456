/*
 * Event payload for a block request. Success reports the call's outcome and Blocked is a separate
 * flag, so the two can differ.
 */
namespace Branevia.Ballistic.Social.Friendship.Event {
	public class PlayerBlockedEventArgs : FriendshipServiceEventArgs {
		public PlayerBlockedEventArgs(bool p_success, bool p_blocked, string p_targetRumPlayerGukey) : base(p_success) {
			this.Blocked = p_blocked;
			this.TargetRumPlayerGukey = p_targetRumPlayerGukey;
		}

		public string TargetRumPlayerGukey { get; private set; }
		public bool Blocked { get; private set; }
	}
}
