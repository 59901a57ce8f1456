/*
 * Event payload for answering an invite: success flag, the friendship key replied to, and whether
 * it was accepted.
 */
namespace Branevia.Ballistic.Social.Friendship.Event {
	public class RepliedToInviteEventArgs : FriendshipServiceEventArgs {
		public RepliedToInviteEventArgs(bool p_success, string p_friendshipGukey, bool p_accepted) : base(p_success) {
			this.FriendshipGukey = p_friendshipGukey;
			this.Accepted = p_accepted;
		}

		public string FriendshipGukey { get; private set; }
		public bool Accepted { get; private set; }
	}
}
