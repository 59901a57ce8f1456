/*
 * Event payload for an invite-list result, pairing pending invites with sent ones. Both lists are
 * kept by reference, so later changes made by the raiser show through.
 */
using System.Collections.Generic;
using com.branevia.platform.rapi;

namespace Branevia.Ballistic.Social.Friendship.Event {
	public class InviteListReceivedEventArgs : FriendshipServiceEventArgs {
		public InviteListReceivedEventArgs(bool p_success, List<RumFriendship> p_pendingInvites, List<RumFriendship> p_sentInvites)  : base(p_success) {
			this.PendingInvites = p_pendingInvites;
			this.SentInvites = p_sentInvites;
		}

		public List<RumFriendship> PendingInvites { get; private set; }
		public List<RumFriendship> SentInvites { get; private set; }
	}
}
