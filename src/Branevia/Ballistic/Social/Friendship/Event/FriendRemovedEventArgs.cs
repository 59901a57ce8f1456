/*
 * Event payload for a friend removal: success flag, removed friend's key, and the block time in
 * seconds, which the short RemoveFriend overload sets to 0.
 */
namespace Branevia.Ballistic.Social.Friendship.Event {
	public class FriendRemovedEventArgs : FriendshipServiceEventArgs {
		public FriendRemovedEventArgs(bool p_success, string p_friendRumPlayerGukey, int p_blockTimeS) : base(p_success) {
			this.FriendRumPlayerGukey = p_friendRumPlayerGukey;
			this.BlockTimeS = p_blockTimeS;
		}

		public string FriendRumPlayerGukey { get; private set; }
		public int BlockTimeS { get; private set; }
	}
}
