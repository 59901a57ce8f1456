/*
 * Result of the friends-list mapping. Friends stays null after the parameterless constructor,
 * which the provider reports as failure.
 */
using com.branevia.platform.rapi;
using System.Collections.Generic;

namespace Branevia.Ballistic.Social.Friendship.V2.Response {
    public class FriendListResponse {

        public FriendListResponse() {

        }

        public FriendListResponse(List<RumFriendship> p_friends) {
            this.Friends = p_friends;
        }

        public List<RumFriendship> Friends { get; private set; }
    }
}
