/*
 * Event payload for a friends-list result: the success flag plus two lists. Both lists are the
 * caller's own instances, stored by reference without copying, and the social list is null when
 * the raiser omits it.
 */
using System.Collections.Generic;
using com.branevia.platform.rapi;

namespace Branevia.Ballistic.Social.Friendship.Event {
	public class FriendListReceivedEventArgs : FriendshipServiceEventArgs {
		public FriendListReceivedEventArgs(bool p_success, List<RumFriendship> p_rumbleFriends, List<SocialFriend> p_socialFriends) : base(p_success) {
			RumbleFriends = p_rumbleFriends;
            SocialFriends = p_socialFriends;
		}

		public List<RumFriendship> RumbleFriends { get; private set; }
        public List<SocialFriend> SocialFriends { get; private set; }
	}
}
