/*
 * Event payload for lifting a block on a player: success flag and that player's key.
 */
namespace Branevia.Ballistic.Social.Friendship.Event {
	public class PlayerBlockRemovedEventArgs : FriendshipServiceEventArgs {
		public PlayerBlockRemovedEventArgs(bool p_success, string p_rumPlayerGukey) : base(p_success) {
			this.TargetRumPlayerGukey = p_rumPlayerGukey;
		}

		public string TargetRumPlayerGukey { get; private set; }
	}
}
